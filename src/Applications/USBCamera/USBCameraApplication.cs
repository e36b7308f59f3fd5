using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.USBCamera
{
    /// <summary>
    /// USB Camera: a camera this machine lacks, so its panes are plain panes showing its name.
    /// </summary>
    public class USBCameraApplication : ApplicationBase
    {
        protected override PaneBaseControl CreatePane(ChangePaneContentsEventArgs args)
        {
            return new USBCameraPaneForm(args.Application, args.ApplicationSubType, args.View);
        }
    }
}
