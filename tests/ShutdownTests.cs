using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Torrimex.Navsuite.Tests
{
    /// <summary>
    /// Shutdown, restart and exit codes, each through a harness start of the program behind the
    /// security-key check (scenarios in Harness/ShutdownScenarios.cs). The harness's own process
    /// exit code is its own; the program's is NavSuiteStartup.ExitCode, said as "exitCode".
    /// </summary>
    public class ShutdownTests
    {
        /// <summary>
        /// One start for the window messages and the restart they end with.
        /// </summary>
        private static readonly Lazy<Dictionary<string, string>> WndProcStart =
            new Lazy<Dictionary<string, string>>(() => MainWindowTests.Start("shutdown_wndproc"));

        /// <summary>
        /// Each line must be found after the end of the previous match, so a repeated line needs
        /// two occurrences. Matching is ordinal and on substrings, so a line may be part of a
        /// longer log line.
        /// </summary>
        private static void AssertInOrder(string log, params string[] lines)
        {
            int at = 0;
            foreach (string line in lines)
            {
                int found = log.IndexOf(line, at, StringComparison.Ordinal);
                Assert.True(found >= 0, "Not found in order: " + line);
                at = found + line.Length;
            }
        }

        private static int Count(string log, string line)
        {
            // Escape makes the dots and parentheses in lines like "Calling Application.Restart()"
            // match literally.
            return Regex.Matches(log, Regex.Escape(line)).Count;
        }

        #region Jobs

        [Fact]
        public void CtrlZClosesTheMainWindowAndShutsDownInOrderWithExitCodePowerDown()
        {
            // Erasing is switched on so "Erasing Weather Data files" appears in the log and the
            // weather file is gone afterwards.
            Dictionary<string, string> said = MainWindowTests.Start("shutdown_ctrlz", "WeatherDataErasingEnabled", "true");

            Assert.Equal("True", said["closed"]);
            Assert.Equal("True", said["shutdownStartedWithMainWindowVisible"]);
            Assert.Equal("False", said["mainWindowVisibleAfter"]);
            Assert.Equal("0", said["mainWindowControlsAfter"]);
            Assert.Equal("False", said["weatherFileAfter"]);
            // The same -3 that PowerDown "Yes" gives in the rules below.
            Assert.Equal("-3", said["exitCode"]);
            AssertInOrder(said["log"], "Starting shutdown", "Performing time synchronization",
                "Shutting down the MasterAvailabilityHandler", "Shutting down the NetworkAvailabilityHandler",
                "Closing forms", "Hiding main form", "Disconnecting EventMediator", "Disposing ApplicationManager",
                "Shutting down ClientChannelHandler", "Shutting down remoting servers", "Shutting down the EventMediator",
                "Shutting down the AlarmManager", "Shutting down WeatherHandler", "Erasing Weather Data files",
                "Shutting down the LeaseHandler", "Closing open sockets", "Finished shutdown", "Calling Application.Exit()");
            // The duration is logged in milliseconds and may carry decimals.
            Assert.Matches(@"Navsuite shutdown took [0-9.]+ms", said["log"]);
        }

        [Fact]
        public void AfterTheDisplayDialogIsLeftByEscTheMainWindowHasTheFocusAndCtrlZShutsDown()
        {
            Dictionary<string, string> said = MainWindowTests.Start("shutdown_display_esc");

            Assert.Equal("True", said["mainWindowHasFocus"]);
            Assert.Equal("True", said["closed"]);
            AssertInOrder(said["log"], "Cross Key", "Starting shutdown", "Calling Application.Exit()");
        }

        [Fact]
        public void PowerButtonClosesTheMainWindowWithTheConfiguredExitCode()
        {
            // A numeric PowerDown setting becomes the exit code as it stands.
            Dictionary<string, string> said = MainWindowTests.Start("shutdown_powerdown", "PowerDown", "7");

            Assert.Equal("True", said["closed"]);
            Assert.Equal("7", said["exitCode"]);
            Assert.Equal("0", said["mainWindowControlsAfter"]);
            AssertInOrder(said["log"], "Starting shutdown", "Navsuite shutdown took", "Calling Application.Exit()");
        }

        [Fact]
        public void ResumeRestartsThroughApplicationRestartAndANewProcessStarts()
        {
            Dictionary<string, string> said = WndProcStart.Value;

            // Restart is called after shutdown finishes and before Exit.
            AssertInOrder(said["log"], "Application restart requested (use Application.Restart: True)",
                "Starting shutdown", "Navsuite shutdown took", "Calling Application.Restart()", "Calling Application.Exit()");
            Assert.Equal("0", said["mainWindowControlsAfter"]);
            Assert.Equal("started", said["restartedProcess"]);
        }

        [Fact]
        public void AShutdownStillRunningAfterTheTimeoutRequestsARestartWithoutApplicationRestart()
        {
            // A timeout of 1 lets the timer expire while shutdown is still running. The restart is
            // then requested without Application.Restart, so no new process is reported.
            Dictionary<string, string> said = MainWindowTests.Start("shutdown_timeout", "ApplicationShutdownTimeout", "1");

            Assert.Equal("True", said["closed"]);
            AssertInOrder(said["log"], "Received QUERYENDSESSION", "Starting shutdown timeout timer",
                "Shutdown timer timed out", "Application restart requested (use Application.Restart: False)");
            Assert.Contains("Navsuite shutdown took", said["log"]);
            Assert.DoesNotContain("Calling Application.Restart()", said["log"]);
            Assert.False(said.ContainsKey("restartedProcess"));
        }

        [Fact]
        public void AnUnhandledGuiThreadExceptionIsLoggedPublishedAndShutsDown()
        {
            Dictionary<string, string> said = MainWindowTests.Start("shutdown_unhandled");

            AssertInOrder(said["log"], "Application_ThreadException unhandled exception",
                "Exception published: System.InvalidOperationException: Paint failed in the scenario",
                "Exiting application", "Navsuite shutdown took", "Calling Application.Exit()");
            Assert.Equal("0", said["mainWindowControlsAfter"]);
        }

        [Fact]
        public void WndProcAnswersAutoPlayAndSuspendHidesEveryForm()
        {
            Dictionary<string, string> said = WndProcStart.Value;

            // Auto play is answered with 1.
            Assert.Equal("1", said["autoPlayAnswer"]);
            Assert.NotEqual("0", said["visibleFormsBeforeSuspend"]);
            Assert.Equal("0", said["visibleFormsAfterSuspend"]);
        }

        #endregion

        #region Rules

        [Theory]
        [InlineData("Yes", "-3", false)]
        [InlineData("later", "0", true)]
        public void PowerDownYesAsksTheSystemElseTheSettingIsTheExitCode(string powerDown, string exitCode, bool closed)
        {
            // "Yes" asks the system to shut down and leaves the window open with -3. A value that
            // is not a number, like "later", closes it with 0.
            Dictionary<string, string> said = MainWindowTests.Start("shutdown_powerdown", "PowerDown", powerDown);

            Assert.Equal(exitCode, said["exitCode"]);
            Assert.Equal(closed, said.ContainsKey("closed"));
            Assert.Equal(!closed, said["log"].Contains("Stand-in: shutdown.exe /s /f /t 00 asked"));
        }

        [Fact]
        public void TheRestartFlagIsConsumedOnceByExitApp()
        {
            Dictionary<string, string> said = WndProcStart.Value;

            // Exit is logged twice but Restart once: after the first ExitApp the flag is cleared,
            // so the exit of the restarted run does not restart again.
            Assert.Equal("False", said["restartPendingAfterExitApp"]);
            Assert.Equal(1, Count(said["log"], "Calling Application.Restart()"));
            Assert.Equal(2, Count(said["log"], "Calling Application.Exit()"));
        }

        [Fact]
        public void WithAnAppMonitorTheSessionEndLeavesTheWindowAndNoTimeoutStarts()
        {
            // With a monitor, the window stays visible after QUERYENDSESSION and no timeout timer
            // starts.
            Dictionary<string, string> said = MainWindowTests.Start("shutdown_timeout_monitored", "ApplicationShutdownTimeout", "1");

            Assert.Equal("True", said["visibleAfterQueryEndSession"]);
            Assert.Equal("True", said["closed"]);
            Assert.Contains("Navsuite shutdown took", said["log"]);
            Assert.DoesNotContain("Starting shutdown timeout timer", said["log"]);
            Assert.DoesNotContain("Shutdown timer timed out", said["log"]);
        }

        [Fact]
        public void AFailureInsideTheExceptionHandlerIsSwallowed()
        {
            // "maybe" makes the handler itself fail. Then nothing exits, no shutdown starts, and
            // the window keeps its controls.
            Dictionary<string, string> said = MainWindowTests.Start("shutdown_unhandled", "ExitOnUnHandledException", "maybe");

            Assert.Contains("Application_ThreadException unhandled exception", said["log"]);
            Assert.DoesNotContain("Exiting application", said["log"]);
            Assert.DoesNotContain("Starting shutdown", said["log"]);
            Assert.NotEqual("0", said["mainWindowControlsAfter"]);
        }

        #endregion
    }
}
