using Torrimex.Navsuite.ServerStatusTracking;

namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// This node's radar server (there is no radar here): it is initialised at startup, told
    /// about the master like the shared module handlers and disposed at shutdown, and keeps
    /// nothing of it.
    /// </summary>
    public class NRadarServer : IMasterAvailabilityHandler
    {
        private static readonly NRadarServer _instance = new NRadarServer();

        public static NRadarServer Instance
        {
            get { return _instance; }
        }

        public void Init()
        {
        }

        public void Dispose()
        {
        }

        public void HandleMasterStartingLocally()
        {
        }

        public void HandleMasterAvailable()
        {
        }

        public void HandleMasterUnavailable()
        {
        }
    }
}
