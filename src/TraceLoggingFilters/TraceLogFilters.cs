using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.TraceLoggingFilters
{
    /// <summary>
    /// The named trace filters of the program's parts.
    /// </summary>
    public static class TraceLogFilters
    {
        public static readonly TraceLogFilter NavSuiteStartup = new TraceLogFilter("NavSuiteStartup");
        public static readonly TraceLogFilter ApplicationManager = new TraceLogFilter("ApplicationManager");
        public static readonly TraceLogFilter SimNetKeypads = new TraceLogFilter("SimNetKeypads");
        public static readonly TraceLogFilter PaneContentManager = new TraceLogFilter("PaneContentManager");
    }
}
