using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// Asks the master to read the chart key again.
    /// </summary>
    public class RereadChartKeyRequestedEventArgs : PublishableEventArgs
    {
    }
}
