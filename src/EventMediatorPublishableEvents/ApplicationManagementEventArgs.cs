using System;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    public class ApplicationManagementEventArgs : PublishableEventArgs
    {
        public ApplicationManagementEventArgs(AppManagementEvent ev, params object[] args)
        {
        }
    }
}
