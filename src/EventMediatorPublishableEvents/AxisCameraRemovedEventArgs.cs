using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// An AXIS camera left the network.
    /// </summary>
    public class AxisCameraRemovedEventArgs : PublishableEventArgs
    {
    }
}
