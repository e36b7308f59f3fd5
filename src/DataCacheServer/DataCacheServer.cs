using System.Diagnostics;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.DataCacheServer
{
    /// <summary>
    /// The data cache server that the master node hosts. Commands run in-process, so hosting it is a
    /// running state.
    /// </summary>
    public static class DataCacheServer
    {
        public static bool Running { get; private set; }

        public static void Start()
        {
            Running = true;
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "DataCacheServer started");
        }

        public static void Stop()
        {
            Running = false;
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "DataCacheServer stopped");
        }
    }
}
