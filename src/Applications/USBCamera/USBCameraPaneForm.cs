using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.Enumerations;

namespace Torrimex.Navsuite.Applications.USBCamera
{
    /// <summary>
    /// The plain pane of USB Camera (no such device here): it shows the application's name.
    /// </summary>
    public class USBCameraPaneForm : PlainPane
    {
        public USBCameraPaneForm(ApplicationType applicationType, string subType, string view)
            : base(applicationType, subType, view, "USB Camera")
        {
        }
    }
}
