using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The media server became available or unavailable.
    /// </summary>
    public class MediaServerAvailabilityChangedEventArgs : PublishableEventArgs
    {
    }
}
