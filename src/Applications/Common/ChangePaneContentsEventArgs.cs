using System;
using Torrimex.Navsuite.Common.Enumerations;

namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// What to show in a pane: application, subtype, view and the pane's number.
    /// </summary>
    public class ChangePaneContentsEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults: Chart, an empty subtype and view, and pane 0.
        /// </summary>
        public ChangePaneContentsEventArgs()
            : this(ApplicationType.Chart, string.Empty, string.Empty, 0)
        {
        }

        public ChangePaneContentsEventArgs(int paneNumber)
            : this(ApplicationType.Chart, string.Empty, string.Empty, paneNumber)
        {
        }

        public ChangePaneContentsEventArgs(ApplicationType application, int paneNumber)
            : this(application, string.Empty, string.Empty, paneNumber)
        {
        }

        public ChangePaneContentsEventArgs(ApplicationType application, string applicationSubType, int paneNumber)
            : this(application, applicationSubType, string.Empty, paneNumber)
        {
        }

        /// <summary>
        /// The other constructors all chain here with empty strings for what they omit.
        /// </summary>
        public ChangePaneContentsEventArgs(ApplicationType application, string applicationSubType, string view, int paneNumber)
        {
            Application = application;
            ApplicationSubType = applicationSubType;
            View = view;
            PaneNumber = paneNumber;
        }

        public ApplicationType Application { get; set; }
        public string ApplicationSubType { get; set; }
        public string View { get; set; }
        public int PaneNumber { get; set; }
        /// <summary>
        /// No constructor sets this, so it keeps the enum's default until assigned.
        /// </summary>
        public AppUnavailableReason AppUnavailableReason { get; set; }
    }
}
