using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.AXISCamera
{
    /// <summary>
    /// Camera: a camera this machine lacks, so its panes are plain panes showing its name.
    /// </summary>
    public class AXISCameraApplication : ApplicationBase
    {
        protected override PaneBaseControl CreatePane(ChangePaneContentsEventArgs args)
        {
            return new AXISCameraPaneForm(args.Application, args.ApplicationSubType, args.View);
        }
    }
}
