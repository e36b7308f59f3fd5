using System.Net.NetworkInformation;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// Tells whether a network is available, and raises NetworkAvailable / NetworkUnavailable
    /// when that changes.
    /// </summary>
    public class NetworkAvailabilityHandler
    {
        public delegate void AvailabilityChangedHandler();

        private static readonly NetworkAvailabilityHandler _instance = new NetworkAvailabilityHandler();

        private NetworkAvailabilityHandler()
        {
            NetworkChange.NetworkAvailabilityChanged += HandleNetworkAvailabilityChanged;
        }

        public static NetworkAvailabilityHandler Instance
        {
            get { return _instance; }
        }

        public event AvailabilityChangedHandler NetworkAvailable;

        public event AvailabilityChangedHandler NetworkUnavailable;

        public bool IsNetworkAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>
        /// Stops listening for network changes.
        /// </summary>
        public void Shutdown()
        {
            NetworkChange.NetworkAvailabilityChanged -= HandleNetworkAvailabilityChanged;
        }

        private void HandleNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            AvailabilityChangedHandler handler = e.IsAvailable ? NetworkAvailable : NetworkUnavailable;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
