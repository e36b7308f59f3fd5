using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    public class ShutdownStartedEventArgs : PublishableEventArgs
    {
        public ShutdownStartedEventArgs()
        {
        }
    }
}
