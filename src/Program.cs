/*
 * Starts the application and returns its exit code. Main looks only at the first argument.
 * "/recovery" shows a recovery form and skips normal startup, "/alt_2" marks a database update,
 * and anything else starts normally. In normal mode it reads settings from the app config and
 * registers the UI thread exception handler. It then runs the startup singleton and takes its exit
 * code. The handler publishes each unhandled UI-thread exception and can shut the application
 * down, depending on a config setting or a static flag.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using System.Configuration;
using System.Threading;
using System.IO;
using Torrimex.Navsuite;
using Torrimex.Navsuite.Logging;
using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.Navsuite.UICanvas;
using System.Security.Permissions;

namespace Torrimex.Navsuite
{
    /// <summary>
    /// Navsuite application.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.Demand,
        PublicKey="00240000048000009400000006020000002400005253413100040000010001006f1f6a263bacceba23aa9400dde9354fe7779bf2cb7b79813971bcd9a66fb23692aca9bc3786937dbf9fac296e6c407c4eb3b71dfd8703a10311512639ef1a18b55"+
            "7ec1d8e2984eda208e4c0d41b8d779552cb4795b0958edece2f0969a297ca6dcea5d1a3db09fb9ccb0d044bbda1654ccffdebf8ef5a0e0ddb57885f4394c0")]
    public class Program
    {
        #region Public Methods

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Recovery mode never changes this, so a recovery run returns 0 unless something
            // throws.
            NavsuiteExitCodes exitCode = NavsuiteExitCodes.Normal;
            try
            {
                bool recoveryMode = false;
                // Check for startup parameters
                if (args.Length > 0)
                {
                    TraceLogFilter.Default.WriteLine("Startup arg: {0}", args[0]);
                    // Lower-casing makes the match case-insensitive, so "/RECOVERY" also selects
                    // recovery; unknown arguments fall to default and start normally.
                    switch (args[0].ToLower())
                    {
                        case "/recovery":
                            UICanvas.OP30.OP30Mapping = OP30MappingEnum.Cyvario;      
                            NavSuiteStartup.Instance.ShowRecoveryForm();
                            // Setting this skips the whole block below, so no settings are read
                            // and no thread exception handler is registered in recovery mode.
                            recoveryMode = true;
                            break;
                        case "/alt_2":
                            // Unlike recovery, this path still continues through the full normal
                            // startup, with the flag set beforehand.
                            NavSuiteStartup.Instance.DatabaseUpdated = true;
                            TraceLogFilter.Default.WriteLine("Restarting after database update");
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    TraceLogFilter.Default.WriteLine("Starting in normal mode");
                }
                // Every setting here goes through bool.Parse or int.Parse, so a missing or
                // malformed value throws and the outer catch turns it into UnknownError before
                // startup runs.
                if (!recoveryMode)
                {
                    // Check for Development flags
                    bool attach = bool.Parse(ConfigurationManager.AppSettings["AttachDebuggerAtStartup"]);
                    if (attach)
                    {
                        // Attach debugger to process
                        Debugger.Launch();
                    }
                    int startupDelayMs = int.Parse(ConfigurationManager.AppSettings["StartupDelayInMilliseconds"]);
                    // Zero or a negative value skips the delay entirely.
                    if (startupDelayMs > 0)
                    {
                        // wait a while for debugger to attach
                        Thread.Sleep(startupDelayMs);
                    }

                    int maxThreadPoolWorkerThreads = int.Parse(ConfigurationManager.AppSettings["MaxThreadPoolWorkerThreads"]);
                    int maxThreadPoolCompletionPortThreads = int.Parse(ConfigurationManager.AppSettings["MaxThreadPoolCompletionPortThreads"]);

                    // Registered before PerformStartup so the handler is already subscribed when
                    // the startup sequence runs.
                    RegisterThreadExceptionHandler();
                    // SetMaxThreads returns false and keeps the old limits if a value is below the
                    // processor count or the current minimum; the result is not checked.
                    ThreadPool.SetMaxThreads(maxThreadPoolWorkerThreads, maxThreadPoolCompletionPortThreads);
                    NavSuiteStartup.Instance.PerformStartup();
                    exitCode = NavSuiteStartup.Instance.ExitCode;
                }
            }
            catch (Exception ex)
            {
                TraceLogFilter.Default.WriteLine("Startup failed because: " + ex.Message);
                // Any exception, including a configuration parse failure, maps to -1.
                exitCode = NavsuiteExitCodes.UnknownError;
            }
            // Runs on every path, whether normal, recovery or failed, before the code is logged
            // and returned.
            OP30.FullMouse();
            TraceLogFilter.Default.WriteLine("App exit code: " + exitCode);
            return (int)exitCode;
        }

        /// <summary>
        /// The handler ORs this with the ExitOnUnHandledException setting, so while this stays true
        /// it shuts down whatever the config says.
        /// </summary>
        public static bool ExitOnUnhandledException = true;

        /// <summary>
        /// Subscribes only when CatchUnHandledExceptions is true; each call adds another
        /// subscription, so two calls make the handler run twice per exception.
        /// </summary>
        public static void RegisterThreadExceptionHandler()
        {
            bool catchUnHandledExceptions = bool.Parse(ConfigurationManager.AppSettings["CatchUnHandledExceptions"]);

            if (catchUnHandledExceptions)
            {
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            }
        }

        /// <summary>
        /// Reads the setting again, and a new delegate for the same static method is equal to the
        /// one added, so this removes one earlier subscription.
        /// </summary>
        public static void DeregisterThreadExceptionHandler()
        {
            bool catchUnHandledExceptions = bool.Parse(ConfigurationManager.AppSettings["CatchUnHandledExceptions"]);

            if (catchUnHandledExceptions)
            {
                Application.ThreadException -= new ThreadExceptionEventHandler(Application_ThreadException);
            }
        }

        /// <summary>
        /// Handler method for application-wide exception handling
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // The outer empty catch swallows failures in logging, config parsing or shutdown, so
            // the handler itself never throws.
            try
            {
                TraceLogFilter.Default.WriteLine("************* Application_ThreadException unhandled exception");
                // A failure to publish is ignored so the exit decision below still runs.
                try
                {
                    // We want to log this error so it can be looked at later
                    ExceptionManager.Publish(e.Exception);
                }
                catch
                {
                }

                // If this setting is missing or malformed, the parse throws into the outer catch
                // and the exit step is skipped, even when the static flag is true.
                bool exitOnUnHandledException = bool.Parse(ConfigurationManager.AppSettings["ExitOnUnHandledException"]);
                // This application-wide exception handler is called when an unhandled exception is raised anywhere within the app
                // In this version of the handler, we simply shut down and exit
                if (exitOnUnHandledException || ExitOnUnhandledException)
                {
                    TraceLogFilter.Default.WriteLine("************* Exiting application");
                    // Shutdown runs before Application.Exit, which asks the message loops to end
                    // and closes the forms.
                    NavSuiteStartup.Instance.PerformShutdown();
                    TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "Calling Application.Exit()");
                    Application.Exit();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Loads every DLL and then every EXE in the executing assembly's folder, skipping its own
        /// file; a file that fails to load is ignored and the loop continues.
        /// </summary>
        private static void PreloadAssemblies()
        {
            string appPath = Assembly.GetExecutingAssembly().Location;
            string pathDir = Path.GetDirectoryName(appPath);

            string[] dllFiles = Directory.GetFiles(pathDir, "*.dll");
            string[] exeFiles = Directory.GetFiles(pathDir, "*.exe");

            foreach (string file in dllFiles)
            {
                try
                {
                    Assembly.LoadFile(file);
                }
                catch
                {
                    // Continue
                }
            }
            foreach (string file in exeFiles)
            {
                // Case-sensitive comparison of full paths, used only to skip the running
                // executable itself.
                if (String.Compare(file, appPath) != 0)
                {
                    try
                    {
                        Assembly.LoadFile(file);
                    }
                    catch
                    {
                        // Continue
                    }
                }
            }

        }
        #endregion

    }
}
