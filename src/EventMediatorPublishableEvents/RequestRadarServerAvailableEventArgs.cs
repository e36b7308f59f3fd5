using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    public class RequestRadarServerAvailableEventArgs : PublishableEventArgs
    {
        public RequestRadarServerAvailableEventArgs()
        {
        }
    }
}
