using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    public class NodeStatusRequestEventArgs : PublishableEventArgs
    {
        public NodeStatusRequestEventArgs()
        {
        }
    }
}
