using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Instrument
{
    /// <summary>
    /// Instruments: a renderer this machine lacks, so its panes are plain panes showing its name.
    /// </summary>
    public class InstrumentApplication : ApplicationBase
    {
        protected override PaneBaseControl CreatePane(ChangePaneContentsEventArgs args)
        {
            return new PlainPane(args.Application, args.ApplicationSubType, args.View, "Instruments");
        }
    }
}
