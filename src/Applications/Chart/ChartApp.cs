using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Chart
{
    /// <summary>
    /// Chart: a renderer this machine lacks, so its panes are plain panes showing its name.
    /// </summary>
    public class ChartApp : ApplicationBase
    {
        protected override PaneBaseControl CreatePane(ChangePaneContentsEventArgs args)
        {
            return new ChartPaneForm(args.Application, args.ApplicationSubType, args.View);
        }
    }
}
