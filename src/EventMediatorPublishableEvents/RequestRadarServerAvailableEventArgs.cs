using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// Asks the radar server to announce that it is available.
    /// </summary>
    public class RequestRadarServerAvailableEventArgs : PublishableEventArgs
    {
        public RequestRadarServerAvailableEventArgs()
        {
        }
    }
}
