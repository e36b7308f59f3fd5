using System.Diagnostics;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.DataCacheServer
{
    /// <summary>
    /// The data cache server that the master node hosts. Commands run in-process, so hosting it only
    /// logs its start and stop.
    /// </summary>
    public static class DataCacheServer
    {
        public static void Start()
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "DataCacheServer started");
        }

        public static void Stop()
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "DataCacheServer stopped");
        }
    }
}
