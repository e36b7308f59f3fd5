using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    public class LocalPrepareMOBEventArgs : PublishableEventArgs
    {
        public LocalPrepareMOBEventArgs(object position)
        {
        }
    }
}
