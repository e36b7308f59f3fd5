using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    public class MasterChartHandlerInitializedEventArgs : PublishableEventArgs
    {
        public MasterChartHandlerInitializedEventArgs(bool succeeded)
        {
        }
    }
}
