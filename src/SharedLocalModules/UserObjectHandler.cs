using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for user objects (marks): an event mark is saved at the vessel's
    /// position, and a man overboard prepared on this node is started on all nodes.
    /// </summary>
    public class UserObjectHandler : SharedModuleHandler
    {
        public override void Initialize()
        {
            base.Initialize();
            EventMediatorFacade.Subscribe(this);
        }

        public override void ShutDown()
        {
            EventMediatorFacade.Unsubscribe(this);
            base.ShutDown();
        }

        public void SaveEventMark()
        {
            NavSpace.UserObjectManager.AddEventMark(SharedModuleManager.VoyageHandler.Position);
        }

        [EventHandler(typeof(LocalPrepareMOBEventArgs))]
        private void HandleLocalPrepareMOB(object position)
        {
            EventMediatorFacade.Publish(new ApplicationManagementEventArgs(AppManagementEvent.MOB));
        }
    }
}
