using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Entertainment
{
    /// <summary>
    /// Entertainment (music, radio, video): players and media this machine lacks. The subtype
    /// picks the pane: CD, DVD, HardDiscMusic, HardDiscVideo, or a plain entertainment pane.
    /// </summary>
    public class EntertainmentApplication : ApplicationBase
    {
        protected override PaneBaseControl CreatePane(ChangePaneContentsEventArgs args)
        {
            switch (args.ApplicationSubType)
            {
                case "CD":
                    return new CDMusicPaneForm(args.Application, args.ApplicationSubType, args.View);
                case "DVD":
                    return new DVDVideoPaneForm(args.Application, args.ApplicationSubType, args.View);
                case "HardDiscMusic":
                    return new HardDiscMusicPaneForm(args.Application, args.ApplicationSubType, args.View);
                case "HardDiscVideo":
                    return new HardDiscVideoPaneForm(args.Application, args.ApplicationSubType, args.View);
                default:
                    return new PlainPane(args.Application, args.ApplicationSubType, args.View, "Entertainment");
            }
        }
    }
}
