using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// Asks nodes to shut down or restart. Handlers take (NodeTypesToShutdown, ShutdownType).
    /// </summary>
    public class ShutdownNodesEventArgs : PublishableEventArgs
    {
        public ShutdownNodesEventArgs(NodeTypesToShutdown nodeTypesToShutdown, ShutdownType shutdownType)
            : base(nodeTypesToShutdown, shutdownType)
        {
        }
    }
}
