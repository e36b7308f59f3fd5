using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The master's chart handler finished initialising, successfully or not. Handlers take (bool succeeded).
    /// </summary>
    public class MasterChartHandlerInitializedEventArgs : PublishableEventArgs
    {
        public MasterChartHandlerInitializedEventArgs(bool succeeded)
            : base(succeeded)
        {
        }
    }
}
