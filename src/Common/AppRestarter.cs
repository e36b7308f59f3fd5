using System;
using System.Diagnostics;
using System.IO;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Asks the application to restart, and knows the AppMonitor process that watches it, if any.
    /// </summary>
    public class AppRestarter
    {
        #region Fields

        private const string AppMonitorName = "AppMonitor";

        private static readonly AppRestarter _instance = new AppRestarter();

        private readonly Lazy<Process> _appMonitorProcess = new Lazy<Process>(FindAppMonitor);

        #endregion

        #region Public

        public static AppRestarter Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Raised when a restart is requested; the program shuts down and starts again.
        /// </summary>
        public event EventHandler RestartApplicationRequested;

        /// <summary>
        /// The parent process when it is the AppMonitor that watches this program, otherwise null.
        /// </summary>
        public Process AppMonitorProcess
        {
            get { return _appMonitorProcess.Value; }
        }

        /// <summary>
        /// Raises RestartApplicationRequested. useApplicationRestart false says that restarting
        /// through Application.Restart may not be safe (it is logged).
        /// </summary>
        public void RequestApplicationRestart(bool useApplicationRestart)
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Application restart requested (use Application.Restart: " + useApplicationRestart + ")");
            EventHandler handler = RestartApplicationRequested;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// The parent process, read from /proc, when it is AppMonitor (by its name, or by its
        /// command line when it runs under mono).
        /// </summary>
        private static Process FindAppMonitor()
        {
            try
            {
                string stat = File.ReadAllText(Path.Combine("/proc", Process.GetCurrentProcess().Id.ToString(), "stat"));
                string parentId = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1];
                Process parent = Process.GetProcessById(int.Parse(parentId));
                string commandLine = File.ReadAllText(Path.Combine("/proc", parentId, "cmdline"));
                bool isAppMonitor = string.Equals(parent.ProcessName, AppMonitorName, StringComparison.OrdinalIgnoreCase)
                    || commandLine.IndexOf(AppMonitorName + ".exe", StringComparison.OrdinalIgnoreCase) >= 0;
                return isAppMonitor ? parent : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion
    }
}
