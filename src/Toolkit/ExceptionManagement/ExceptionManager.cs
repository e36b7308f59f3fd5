using System;
using System.Diagnostics;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Toolkit.ExceptionManagement
{
    /// <summary>
    /// Publishes exceptions to the trace log.
    /// </summary>
    public static class ExceptionManager
    {
        public static void Publish(Exception exception)
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Error, "Exception published: " + exception);
        }
    }
}
