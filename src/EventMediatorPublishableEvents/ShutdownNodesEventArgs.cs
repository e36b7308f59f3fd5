using System;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    public class ShutdownNodesEventArgs : PublishableEventArgs
    {
        public ShutdownNodesEventArgs(NodeTypesToShutdown nodeTypesToShutdown, ShutdownType shutdownType)
        {
        }
    }
}
