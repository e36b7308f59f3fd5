using System;
using Torrimex.Navsuite.ServerStatusTracking;

namespace Torrimex.Navsuite.RadarServer
{
    public class NRadarServer : IMasterAvailabilityHandler
    {
        public static NRadarServer Instance { get; } = new NRadarServer();
        public void Init()
        {
            throw new NotImplementedException();
        }
        public void Dispose()
        {
            throw new NotImplementedException();
        }
        public void HandleMasterStartingLocally()
        {
            throw new NotImplementedException();
        }
        public void HandleMasterAvailable()
        {
            throw new NotImplementedException();
        }
        public void HandleMasterUnavailable()
        {
            throw new NotImplementedException();
        }
    }
}
