using Torrimex.Navsuite.Core;

namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for user objects (marks): an event mark is saved at the vessel's position.
    /// </summary>
    public class UserObjectHandler : SharedModuleHandler
    {
        public void SaveEventMark()
        {
            NavSpace.UserObjectManager.AddEventMark(SharedModuleManager.VoyageHandler.Position);
        }
    }
}
