using System;
using System.Diagnostics;
using System.Threading;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Logs the program's threads: each thread's name and id when asked, and, while the
    /// monitor runs, the process's thread count and processor time once a minute.
    /// </summary>
    public static class ThreadMonitor
    {
        private const int MonitorPeriodMilliseconds = 60000;
        private static Timer _monitorTimer;

        public static void LogThreadID(Thread thread)
        {
            LogThreadID(thread, thread.Name);
        }

        public static void LogThreadID(Thread thread, string name)
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "Thread '{0}' has id {1}", name, thread.ManagedThreadId);
        }

        public static void StartThreadMonitor()
        {
            lock (typeof(ThreadMonitor))
            {
                if (_monitorTimer == null)
                {
                    _monitorTimer = new Timer(LogProcessThreads, null, 0, MonitorPeriodMilliseconds);
                }
            }
        }

        public static void StopThreadMonitor()
        {
            lock (typeof(ThreadMonitor))
            {
                if (_monitorTimer != null)
                {
                    _monitorTimer.Dispose();
                    _monitorTimer = null;
                }
            }
        }

        private static void LogProcessThreads(object state)
        {
            using (Process process = Process.GetCurrentProcess())
            {
                TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "Threads: {0}, processor time: {1}",
                    process.Threads.Count, process.TotalProcessorTime);
            }
        }
    }
}
