using System;
using System.Windows.Forms;
using Torrimex.Navsuite.Common.Enumerations;

namespace Torrimex.Navsuite.Applications.Common
{
    public class ChangePaneContentsEventArgs
    {
        public ChangePaneContentsEventArgs()
        {
        }
        public ChangePaneContentsEventArgs(int paneNumber)
        {
        }
        public ChangePaneContentsEventArgs(ApplicationType application, int paneNumber)
        {
        }
        public ChangePaneContentsEventArgs(ApplicationType application, string applicationSubType, int paneNumber)
        {
        }
        public ChangePaneContentsEventArgs(ApplicationType application, string applicationSubType, string view, int paneNumber)
        {
        }
        public ApplicationType Application { get; set; }
        public string ApplicationSubType { get; set; }
        public string View { get; set; }
        public int PaneNumber { get; set; }
        public AppUnavailableReason AppUnavailableReason { get; set; }
    }
}
