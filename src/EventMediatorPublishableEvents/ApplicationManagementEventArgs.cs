using System.Linq;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// An application management request (reboot, shutdown, chart reload, ...). Its values are
    /// the event followed by its arguments, so handlers take (AppManagementEvent, params object[]).
    /// </summary>
    public class ApplicationManagementEventArgs : PublishableEventArgs
    {
        public ApplicationManagementEventArgs(AppManagementEvent ev, params object[] args)
            : base(new object[] { ev }.Concat(args ?? new object[0]).ToArray())
        {
        }
    }
}
