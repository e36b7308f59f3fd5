using System;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.Enumerations;

namespace Torrimex.Navsuite.Applications.Entertainment
{
    /// <summary>
    /// The plain pane of the hard disc video player (no such player here): it shows the
    /// application's name; a click on it raises VideoScreenClicked.
    /// </summary>
    public class HardDiscVideoPaneForm : PlainPane
    {
        public HardDiscVideoPaneForm(ApplicationType applicationType, string subType, string view)
            : base(applicationType, subType, view, "Video")
        {
        }

        public event VideoScreenClickedDelegate VideoScreenClicked;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (VideoScreenClicked != null)
            {
                VideoScreenClicked(this, e);
            }
        }
    }
}
