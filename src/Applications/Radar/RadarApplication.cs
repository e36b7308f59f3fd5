using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Radar
{
    /// <summary>
    /// Radar: a renderer this machine lacks, so its panes are plain panes showing its name.
    /// </summary>
    public class RadarApplication : ApplicationBase
    {
        protected override PaneBaseControl CreatePane(ChangePaneContentsEventArgs args)
        {
            return new PlainPane(args.Application, args.ApplicationSubType, args.View, "Radar");
        }
    }
}
