using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// Asks this node to prepare a man-overboard mark at the position.
    /// </summary>
    public class LocalPrepareMOBEventArgs : PublishableEventArgs
    {
        public LocalPrepareMOBEventArgs(object position)
            : base(position)
        {
        }
    }
}
