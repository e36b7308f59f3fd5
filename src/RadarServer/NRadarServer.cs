using Torrimex.Navsuite.ServerStatusTracking;

namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// This node's radar server: initialised at startup, told about the master like the shared
    /// module handlers, disposed at shutdown.
    /// </summary>
    public class NRadarServer : IMasterAvailabilityHandler
    {
        private static readonly NRadarServer _instance = new NRadarServer();

        public static NRadarServer Instance
        {
            get { return _instance; }
        }

        public bool Initialized { get; private set; }

        public bool MasterAvailable { get; private set; }

        public bool MasterIsLocal { get; private set; }

        public void Init()
        {
            Initialized = true;
        }

        public void Dispose()
        {
            Initialized = false;
        }

        public void HandleMasterStartingLocally()
        {
            MasterIsLocal = true;
            MasterAvailable = true;
        }

        public void HandleMasterAvailable()
        {
            MasterAvailable = true;
        }

        public void HandleMasterUnavailable()
        {
            MasterAvailable = false;
            MasterIsLocal = false;
        }
    }
}
