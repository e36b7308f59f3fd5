using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// An AXIS camera was found on the network.
    /// </summary>
    public class AxisCameraAddedEventArgs : PublishableEventArgs
    {
    }
}
