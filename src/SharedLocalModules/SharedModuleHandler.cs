using System;
using Torrimex.Navsuite.ServerStatusTracking;

namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Lifecycle state shared by the handlers of the SharedModuleManager: suspended, and what the
    /// master is doing.
    /// </summary>
    public class SharedModuleHandler : IMasterAvailabilityHandler
    {
        #region Properties

        public bool Suspended { get; private set; }

        public bool MasterAvailable { get; private set; }

        public bool MasterIsLocal { get; private set; }

        #endregion

        #region Lifecycle

        public virtual void Initialize()
        {
            Suspended = false;
        }

        public virtual void ShutDown()
        {
        }

        public void Shutdown()
        {
            ShutDown();
        }

        public void Suspend()
        {
            Suspended = true;
        }

        public virtual void HandleMasterStartingLocally()
        {
            MasterIsLocal = true;
            MasterAvailable = true;
        }

        public virtual void HandleMasterAvailable()
        {
            MasterAvailable = true;
        }

        public virtual void HandleMasterUnavailable()
        {
            MasterAvailable = false;
            MasterIsLocal = false;
        }

        #endregion
    }
}
