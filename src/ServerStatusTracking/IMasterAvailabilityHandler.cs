using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    public interface IMasterAvailabilityHandler
    {
        void HandleMasterStartingLocally();
        void HandleMasterAvailable();
        void HandleMasterUnavailable();
    }
}
