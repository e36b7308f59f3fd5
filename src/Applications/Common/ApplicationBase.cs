using System.Collections.Generic;
using System.Diagnostics;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// An application that shows itself in panes. It hands out a pane per request and keeps the
    /// panes handed back, giving a kept pane of the same subtype and view out again before it
    /// makes a new one.
    /// </summary>
    public abstract class ApplicationBase
    {
        private readonly List<PaneBaseControl> _freePanes = new List<PaneBaseControl>();

        /// <summary>
        /// The subtype given to a pane of an application another node has suspended.
        /// </summary>
        public const string UnavailableSubType = "_UNAVAILABLE_";

        public virtual void Initialise()
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "Initialised " + GetType().Name);
        }

        /// <summary>
        /// A pane for the request: a kept one of the same subtype and view, or a new one.
        /// </summary>
        public PaneBaseControl DeliverPane(ChangePaneContentsEventArgs args)
        {
            PaneBaseControl pane = _freePanes.Find(p => !p.IsDisposed && p.PaneSubType == args.ApplicationSubType && p.PaneSubSubType == args.View);
            if (pane != null)
            {
                _freePanes.Remove(pane);
                return pane;
            }
            if (args.ApplicationSubType == UnavailableSubType)
            {
                return new UnavailablePane(args.Application, args.View);
            }
            return CreatePane(args);
        }

        /// <summary>
        /// Takes a pane back to hand out again.
        /// </summary>
        public void FinishedWithPane(PaneBaseControl pane)
        {
            if (!_freePanes.Contains(pane))
            {
                _freePanes.Add(pane);
            }
        }

        /// <summary>
        /// NONE, or Suspended for a pane asked for as unavailable.
        /// </summary>
        public AppUnavailableReason GetAppUnavailableReason(ChangePaneContentsEventArgs args)
        {
            return args.ApplicationSubType == UnavailableSubType ? AppUnavailableReason.Suspended : AppUnavailableReason.NONE;
        }

        /// <summary>
        /// Makes a new pane of the application for the request.
        /// </summary>
        protected abstract PaneBaseControl CreatePane(ChangePaneContentsEventArgs args);
    }
}
