using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Dialog
{
    public class AppSelectorPaneForm : ButtonMatrixPaneForm
    {
        public void CloseSystemSetupDialog()
        {
            throw new NotImplementedException();
        }
        public bool SystemSetupDialogOpen { get; set; }
        public string ChangePaneMode { get; set; }
        public event EventHandler ShowDevelopmentData;
        public PaneBaseControl[] CurrentPanes { get; set; }
        public PaneBaseControl ActivePane { get; set; }
        public void SetApplicationAvailability()
        {
            throw new NotImplementedException();
        }
    }
}
