using System.Diagnostics;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// The radar server that the master node hosts. Commands run in-process, so hosting it only
    /// logs its start and stop.
    /// </summary>
    public static class RadarServer
    {
        public static void Start()
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "RadarServer started");
        }

        public static void Stop()
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "RadarServer stopped");
        }
    }
}
