using System;

namespace Torrimex.Navsuite.Applications.Common
{
    public class ApplicationBase
    {
        public void Initialise()
        {
            throw new NotImplementedException();
        }
        public PaneBaseControl DeliverPane(ChangePaneContentsEventArgs args)
        {
            throw new NotImplementedException();
        }
        public void FinishedWithPane(PaneBaseControl pane)
        {
            throw new NotImplementedException();
        }
        public AppUnavailableReason GetAppUnavailableReason(ChangePaneContentsEventArgs args)
        {
            throw new NotImplementedException();
        }
    }
}
