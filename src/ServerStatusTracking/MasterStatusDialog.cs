using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    public class MasterStatusDialog
    {
        public static bool InhibitMasterStatusDialog { get; set; }
        public static event EventHandler MasterStatusDialogClosed;
        public static void ShowMasterStatusDialogIfNecessary(MasterStatusChangedEventArgs args, IPaneContentManager paneContentManager)
        {
            throw new NotImplementedException();
        }
        public static void ShowMasterStatusDialog(MasterStatusChangedEventArgs args, IPaneContentManager paneContentManager)
        {
            throw new NotImplementedException();
        }
    }
}
