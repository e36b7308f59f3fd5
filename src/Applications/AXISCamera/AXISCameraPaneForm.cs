using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.Enumerations;

namespace Torrimex.Navsuite.Applications.AXISCamera
{
    /// <summary>
    /// The plain pane of Camera (no such device here): it shows the application's name.
    /// </summary>
    public class AXISCameraPaneForm : PlainPane
    {
        public AXISCameraPaneForm(ApplicationType applicationType, string subType, string view)
            : base(applicationType, subType, view, "Camera")
        {
        }
    }
}
