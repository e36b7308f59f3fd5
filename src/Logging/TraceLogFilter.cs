using System;
using System.Diagnostics;
using System.Threading;

namespace Torrimex.Navsuite.Logging
{
    /// <summary>
    /// A named trace filter. Lines at or below the filter's level go to System.Diagnostics.Trace,
    /// whose listeners (the log file) are set in App.config; each filter's level is the
    /// TraceSwitch of the same name there (Verbose when not configured).
    /// </summary>
    public class TraceLogFilter
    {
        #region Private vars
        private static readonly TraceLogFilter _default = new TraceLogFilter("Default");
        private readonly TraceSwitch _switch;
        #endregion

        public TraceLogFilter(string name)
        {
            Name = name;
            _switch = new TraceSwitch(name, name, "Verbose");
        }

        public static TraceLogFilter Default
        {
            get { return _default; }
        }

        public string Name { get; private set; }

        public TraceLevel Level
        {
            get { return _switch.Level; }
        }

        /// <summary>
        /// Writes an informational line.
        /// </summary>
        public void WriteLine(string format, params object[] args)
        {
            WriteLine(TraceLevel.Info, format, args);
        }

        public void WriteLine(TraceLevel level, string format, params object[] args)
        {
            if (level == TraceLevel.Off || level > Level)
            {
                return;
            }

            string message = (args == null || args.Length == 0) ? format : String.Format(format, args);
            Trace.WriteLine(String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}: {4}",
                DateTime.Now, Thread.CurrentThread.ManagedThreadId, level, Name, message));
        }
    }
}
