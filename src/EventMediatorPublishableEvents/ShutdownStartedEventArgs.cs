using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// This node has begun to shut down.
    /// </summary>
    public class ShutdownStartedEventArgs : PublishableEventArgs
    {
        public ShutdownStartedEventArgs()
        {
        }
    }
}
