using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.UI;

namespace Torrimex.Navsuite.Harness
{
    /// <summary>
    /// Shutdown, restart and exit codes: the main window closed by Ctrl+Z, by the power button or
    /// by the session's end; restart on resume; the shutdown timeout; an unhandled exception on
    /// the GUI thread. A process started by Application.Restart only says so and ends.
    /// </summary>
    internal static partial class Harness
    {
        private const string RestartedVariable = "NAVSUITE_HARNESS_RESTARTED";

        #region Scenarios

        /// <summary>
        /// The user presses Ctrl+Z on the main window (a weather data file is waiting to be erased).
        /// </summary>
        private static bool Scenario_shutdown_ctrlz()
        {
            BeginShutdownScenario();
            Directory.CreateDirectory(DataDirectoryHelper.WeatherDataPath);
            File.WriteAllText(Path.Combine(DataDirectoryHelper.WeatherDataPath, "grib.dat"), "weather");
            Ctrl(Keys.Z);
            return true;
        }

        /// <summary>
        /// The user opens the Display dialog, leaves it with Esc, then presses Ctrl+Z.
        /// </summary>
        private static bool Scenario_shutdown_display_esc()
        {
            BeginShutdownScenario();
            Key(Keys.F2);
            Key(Keys.Escape);
            Say("mainWindowHasFocus", frmMain.Instance.ContainsFocus);
            Ctrl(Keys.Z);
            return true;
        }

        /// <summary>
        /// The user presses the power button (this node does not power down all).
        /// </summary>
        private static bool Scenario_shutdown_powerdown()
        {
            BeginShutdownScenario();
            frmMain.HandlePowerButton();
            SayAfterShutdown();
            return true;
        }

        /// <summary>
        /// The shell asks to cancel AutoPlay; the machine suspends, then resumes (a restart).
        /// ExitApp is then called once more, as another close would.
        /// </summary>
        private static bool Scenario_shutdown_wndproc()
        {
            BeginShutdownScenario();
            frmMain main = frmMain.Instance;
            Message autoPlay = SendToMainWindow(Get<int>(main, "myWinMessageID"), IntPtr.Zero);
            Say("autoPlayAnswer", autoPlay.Result.ToInt32());

            Say("visibleFormsBeforeSuspend", VisibleForms());
            SendToMainWindow(NativeMethods.WM_POWERBROADCAST, new IntPtr((int)WM_POWERBROADCAST_EVENTS.PBT_APMSUSPEND));
            Say("visibleFormsAfterSuspend", VisibleForms());

            SendToMainWindow(NativeMethods.WM_POWERBROADCAST, new IntPtr((int)WM_POWERBROADCAST_EVENTS.PBT_APMRESUMEAUTOMATIC));
            SayAfterShutdown();
            Say("restartPendingAfterExitApp", Get<bool>(_startup, "_RestartApplicationRequested"));
            _startup.ExitApp();
            return true;
        }

        /// <summary>
        /// The session ends with no AppMonitor watching; ApplicationShutdownTimeout is short.
        /// </summary>
        private static bool Scenario_shutdown_timeout()
        {
            BeginShutdownScenario();
            SendToMainWindow(NativeMethods.WM_QUERYENDSESSION, IntPtr.Zero);
            SayAfterShutdown();
            return true;
        }

        /// <summary>
        /// As shutdown_timeout, with an AppMonitor process watching: the session's end leaves the
        /// window to the monitor, and a close then starts no timeout.
        /// </summary>
        private static bool Scenario_shutdown_timeout_monitored()
        {
            BeginShutdownScenario();
            Set(AppRestarter.Instance, "_appMonitorProcess", new Lazy<Process>(Process.GetCurrentProcess));
            SendToMainWindow(NativeMethods.WM_QUERYENDSESSION, IntPtr.Zero);
            Say("visibleAfterQueryEndSession", frmMain.Instance.Visible);
            frmMain.Instance.Close();
            SayAfterShutdown();
            return true;
        }

        /// <summary>
        /// A paint of the main window throws, with the program's thread exception handler
        /// registered as Program.Main registers it.
        /// </summary>
        private static bool Scenario_shutdown_unhandled()
        {
            BeginShutdownScenario();
            Program.RegisterThreadExceptionHandler();
            bool thrown = false;
            frmMain.Instance.Paint += (sender, e) =>
            {
                if (!thrown)
                {
                    thrown = true;
                    throw new InvalidOperationException("Paint failed in the scenario");
                }
            };
            frmMain.Instance.Invalidate();
            frmMain.Instance.Update();
            SayAfterShutdown();
            return true;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Listens for the start of shutdown and the main window's close. A process that
        /// Application.Restart started (it has the variable this sets) says so and ends at once.
        /// </summary>
        private static void BeginShutdownScenario()
        {
            if (Environment.GetEnvironmentVariable(RestartedVariable) == "1")
            {
                Say("restartedProcess", "started");
                Environment.Exit(0);
            }
            Environment.SetEnvironmentVariable(RestartedVariable, "1");
            EventMediatorFacade.Subscribe(new ShutdownListener());
            frmMain.Instance.Closed += (sender, e) =>
            {
                Say("closed", true);
                SayAfterShutdown();
            };
        }

        /// <summary>
        /// The program's exit code and what is left of the main window.
        /// </summary>
        private static void SayAfterShutdown()
        {
            Say("exitCode", (int)_startup.ExitCode);
            Say("mainWindowVisibleAfter", frmMain.Instance.Visible);
            Say("mainWindowControlsAfter", frmMain.Instance.Controls.Count);
            string weatherFile = Path.Combine(DataDirectoryHelper.WeatherDataPath, "grib.dat");
            Say("weatherFileAfter", File.Exists(weatherFile));
        }

        /// <summary>
        /// A message to the main window's window procedure, as Windows would send it; returns it
        /// with the answer.
        /// </summary>
        private static Message SendToMainWindow(int msg, IntPtr wParam)
        {
            object[] args = { Message.Create(frmMain.Instance.Handle, msg, wParam, IntPtr.Zero) };
            typeof(frmMain).GetMethod("WndProc", Members).Invoke(frmMain.Instance, args);
            return (Message)args[0];
        }

        private static int VisibleForms()
        {
            return Application.OpenForms.Cast<Form>().Count(form => form.Visible);
        }

        private class ShutdownListener
        {
            [EventHandler(typeof(ShutdownStartedEventArgs))]
            private void OnShutdownStarted()
            {
                Say("shutdownStartedWithMainWindowVisible", frmMain.Instance.Visible);
            }
        }

        #endregion
    }
}
