using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Chart3D
{
    /// <summary>
    /// 3D Chart: a renderer this machine lacks, so its panes are plain panes showing its name.
    /// </summary>
    public class Chart3DApp : ApplicationBase
    {
        protected override PaneBaseControl CreatePane(ChangePaneContentsEventArgs args)
        {
            return new PlainPane(args.Application, args.ApplicationSubType, args.View, "3D Chart");
        }
    }
}
