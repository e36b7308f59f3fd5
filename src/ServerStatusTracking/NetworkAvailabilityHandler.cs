using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    public class NetworkAvailabilityHandler
    {
        public delegate void AvailabilityChangedHandler();
        public static NetworkAvailabilityHandler Instance { get; } = new NetworkAvailabilityHandler();
        public event AvailabilityChangedHandler NetworkAvailable;
        public event AvailabilityChangedHandler NetworkUnavailable;
        public bool IsNetworkAvailable { get; set; }
        public void Shutdown()
        {
            throw new NotImplementedException();
        }
    }
}
