using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// Asks every node to publish its status now.
    /// </summary>
    public class NodeStatusRequestEventArgs : PublishableEventArgs
    {
        public NodeStatusRequestEventArgs()
        {
        }
    }
}
