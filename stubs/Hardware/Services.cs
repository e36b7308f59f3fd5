// Stand-ins for the unit's hardware and chart services, which this machine lacks: the
// hardware service (monitor controller, VNIB services), the C-Map chart service and licence
// server, navigation devices, Axis cameras, and the NMEA 2000 and UDP channel listeners.
// They keep the state their callers set, report no hardware and do nothing else; the chart
// service reports itself running.
using System.Diagnostics;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.HardwareServiceInterface
{
    public class CipProxy
    {
        public enum MonitorConnected { No, Yes }

        public MonitorConnected Connected { get; }

        public MonitorConnected ConnectedDigitalOnly { get; }
    }

    public static class HardwareServiceHelper
    {
        /// <summary>
        /// No hardware service runs here.
        /// </summary>
        public static bool HardwareServiceRunning { get; }

        public static CipProxy CipController { get; }

        public static void StartVnibServices()
        {
        }

        public static void StopVnibServices()
        {
        }
    }
}

namespace Torrimex.Navsuite.CMapHelper
{
    public static class CmapServiceHelper
    {
        private static bool _serviceRunning = true;

        public static bool ServiceRunning
        {
            get { return _serviceRunning; }
        }

        public static void Restart()
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Stand-in: chart service restarted");
            _serviceRunning = true;
        }
    }

    public static class CmapLicenseServerHelper
    {
        public static string LicenseServer { get; set; }
    }
}

namespace Torrimex.Navsuite.DeviceManagement
{
    public static class NavDevices
    {
        public static bool Started { get; private set; }

        public static void Setup()
        {
            Started = true;
        }

        public static void Shutdown()
        {
            Started = false;
        }
    }
}

namespace Torrimex.Navsuite.DeviceHandlers
{
    public class AxisCameraManager
    {
        private static readonly AxisCameraManager _instance = new AxisCameraManager();

        public static AxisCameraManager Instance
        {
            get { return _instance; }
        }

        public void Shutdown()
        {
        }
    }
}

namespace Torrimex.Navsuite.Nmea2000
{
    public class Nmea2000ChannelDataListener
    {
        private static readonly Nmea2000ChannelDataListener _instance = new Nmea2000ChannelDataListener();

        public static Nmea2000ChannelDataListener Instance
        {
            get { return _instance; }
        }

        public void Shutdown()
        {
        }
    }
}

namespace Torrimex.Navsuite.UDPChannelDataListener
{
    public class UDPChannelDataListener
    {
        private static readonly UDPChannelDataListener _instance = new UDPChannelDataListener();

        public static UDPChannelDataListener Instance
        {
            get { return _instance; }
        }

        public void Shutdown()
        {
        }
    }

    public class UDPChannelSounderDataListener
    {
        private static readonly UDPChannelSounderDataListener _instance = new UDPChannelSounderDataListener();

        public static UDPChannelSounderDataListener Instance
        {
            get { return _instance; }
        }

        public void Shutdown()
        {
        }
    }
}
