using System.Diagnostics;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.ModelServer
{
    /// <summary>
    /// The model server that the master node hosts. Commands run in-process, so hosting it is a
    /// running state.
    /// </summary>
    public static class ModelServer
    {
        public static bool Running { get; private set; }

        public static void Start()
        {
            Running = true;
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "ModelServer started");
        }

        public static void Stop()
        {
            Running = false;
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "ModelServer stopped");
        }
    }
}
