using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.ServerStatusTracking;
using Xunit;

namespace Torrimex.Navsuite.Tests
{
    /// <summary>
    /// Alarms, node status and master/client events on the main window. Two harness
    /// starts (this node as master, and as a client of another node) are shared by the tests.
    /// </summary>
    public class NodesTests
    {
        /// <summary>
        /// A 1000 ms notification period lets the tests count node statuses over a few seconds.
        /// Both starts use it.
        /// </summary>
        private static readonly Lazy<Dictionary<string, string>> _master = new Lazy<Dictionary<string, string>>(
            () => MainWindowTests.Start("nodes_master", "NodeStatusNotificationPeriod", "1000"));

        private static readonly Lazy<Dictionary<string, string>> _client = new Lazy<Dictionary<string, string>>(
            () => MainWindowTests.Start("nodes_client", "NodeStatusNotificationPeriod", "1000"));

        #region Jobs

        [Fact]
        public void AnAlarmShowsOnThePanelMutesTheAudioAndTakesTickCrossAndF7()
        {
            Dictionary<string, string> said = _master.Value;

            Assert.Equal("True", said["alarmUiAtStart"]);
            // panel visible | text | beeper | audio pane muted
            Assert.Equal("AXISCameraPaneForm", said["audioPane"]);
            // The fields are as named above. The raised alarm shows, beeps and mutes the audio
            // pane, and both tick and cross clear all three.
            Assert.Equal("True|SimNet bus off|True|True", said["busOff"]);
            Assert.Equal("False||False|False", said["tick"]);
            Assert.Equal("False||False|False", said["cross"]);
            // Menu mode is forced over a hidden menu, not over a shown one.
            Assert.Equal("Pan|True", said["uiModeAfter"]);
            Assert.Equal("Pan|False", said["chartPageModeBefore"]);
            Assert.Equal("Menu|True", said["chartPageModeAfter"]);
            Assert.Equal("True", said["logFormAfterF7"]);
            Assert.Equal("False", said["logFormAfterAdmin"]);
        }

        [Fact]
        public void SimNetBusOffRaisesTheAlarmAndBusOnClearsIt()
        {
            Dictionary<string, string> said = _master.Value;

            Assert.StartsWith("True|SimNet bus off", said["busOff"]);
            Assert.Equal("BusOff OFF SimNet bus off", said["alarmLogTop"]);
        }

        [Fact]
        public void TheSyncTimerChecksTheTimeAfter10SecondsThenSlowly()
        {
            Dictionary<string, string> said = _master.Value;

            // The first check comes after 10000 ms. Once it has run, the interval is 3600000 ms,
            // one hour.
            Assert.Equal("10000", said["syncInterval"]);
            // The master's clock is 2 min ahead: the timer's check raised SystemTime once.
            Assert.Equal("3600000|1", said["syncIntervalAfterCheck"]);
        }

        [Fact]
        public void TheNodeStatusIsPublishedEachPeriodOnRequestAndOnlyWhileTheNetworkIsUp()
        {
            Dictionary<string, string> said = _master.Value;
            string machine = Environment.MachineName;

            Assert.Equal("1", said["statusOnRequest"]);
            Assert.Equal(machine + "|" + machine + "|True|1.0.0.0|MasterAvailable, MasterIsLocal|False|2", said["statusFields"]);
            // Over 3 s at a 1 s period, 3 statuses are expected; the range of 2 to 4 allows for
            // timer drift at either end.
            Assert.InRange(int.Parse(said["statusesIn3s"]), 2, 4);
            Assert.Equal("0", said["statusesWhileNetworkDown"]);
            Assert.InRange(int.Parse(said["statusesAfterNetworkUp"]), 2, 4);
            // STALENODE is listed as not online, while this node and OTHERNODE are.
            Assert.Equal(machine + ":True,OTHERNODE:True,STALENODE:False", said["register"]);
            Assert.Equal("True", said["online"]);
        }

        [Fact]
        public void AClientFollowsItsMasterComingAndGoing()
        {
            Dictionary<string, string> said = _client.Value;

            // The user makes OTHERNODE the master: data is copied from it, then this node's
            // servers stop (IsMaster|model server|proxy|ready to act as master|handlers told).
            Assert.Equal("True|True", said["copiedFromNewMaster"]);
            Assert.Contains("Copying data from master OTHERNODE", said["log"]);
            Assert.Equal("False|False|False|False|False", said["masterUnavailable"]);
            Assert.Equal("Master status: Master not available", said["masterStatusDialog"]);
            Assert.Equal("True", said["redrawnOnUnavailable"]);
            // OTHERNODE publishes its status: proxies, data sets, channels, handlers, redraw.
            Assert.Equal("True|True|True|True|True|False|True", said["masterAvailable"]);
            Assert.Equal("none", said["masterStatusDialogAfter"]);
            // Making this node the master again: marker and restart; its master startup then
            // restarts the other nodes.
            Assert.Equal("True|1", said["masterSetHere"]);
            Assert.Equal("False|OtherNodes|Restart", said["nextMasterStartup"]);
        }

        [Fact]
        public void ApplicationManagementEventsFromOtherNodes()
        {
            Dictionary<string, string> master = _master.Value;
            Dictionary<string, string> client = _client.Value;

            Assert.Equal("UnavailablePane|Chart Chart update OTHERNODE|True|True|True", master["chartReloadElsewhere"]);
            Assert.Equal("1", master["restartsAfterReboots"]);
            // power downs | exit code | RebootNavSuiteAll published
            Assert.Equal("1|Normal|1", master["shutdownNavSuite"]);
            Assert.Equal("1|Normal|0", client["shutdownNavSuite"]);
            Assert.Equal("False", master["chartHandlerInitializedOnMaster"]);
            Assert.Equal("True", client["chartHandlerInitializedOnClient"]);
            Assert.Equal("False", master["cameraAddedOnChartPage"]);
            Assert.Equal("True", master["cameraRemovedOnCameraPage"]);
            Assert.Equal("True", master["mediaServerOnChartPage"]);
            Assert.Equal("True|True", master["rereadChartKeyOnMaster"]);
        }

        [Fact]
        public void AChartReloadStartedHereDeletesTheTidesAndExitsWithLoadChartManager()
        {
            Dictionary<string, string> said = _master.Value;

            // exit code | tides file still there, as shutdown starts
            Assert.Equal("2|False", said["shutdownStarted"]);
            Assert.Equal("False", said["mainWindowVisible"]);
        }

        #endregion

        #region Rules

        [Theory]
        [InlineData(true, "Standby", true)]
        [InlineData(true, "Hibernate", false)]
        [InlineData(true, "Shutdown", true)]
        [InlineData(true, "Restart", true)]
        [InlineData(false, "Standby", false)]
        [InlineData(false, "Hibernate", true)]
        [InlineData(false, "Shutdown", true)]
        [InlineData(false, "Restart", false)]
        public void ShutdownNodesEventsSelectTheNodes(bool master, string shutdownAsked, bool acted)
        {
            // ThisNode asks Standby, OtherNodes Hibernate, AllNodes Off (and Restart, through
            // AppRestarter), AllPhysicalClients RestartPhysical (the stand-in's "Restart").
            Dictionary<string, string> said = master ? _master.Value : _client.Value;

            Assert.Equal(acted, said["log"].Contains("operating system asked to " + shutdownAsked));
            Assert.Equal("1", said["restartsOnShutdownNodes"]);
            if (master)
            {
                Assert.Equal("True", said["markerAfterAllPhysicalClients"]);
            }
        }

        /// <summary>
        /// 5 s ahead stays under 10 s and records 0. 30 s is recorded but is within the 60 s
        /// tolerance. 2 min either way records 120 or -120 and raises one alarm. Text is not
        /// checked, and the offset keeps the -120 from the previous check.
        /// </summary>
        [Theory]
        [InlineData("5s", "True|0|0")]
        [InlineData("30s", "True|30|0")]
        [InlineData("2min", "True|120|1")]
        [InlineData("minus2min", "True|-120|1")]
        [InlineData("text", "False|-120|0")]
        public void TheTimeOffsetIsRecordedOver10SecondsAndAlarmsPastTheTolerance(string masterAhead, string checkedErrorAlarms)
        {
            // SystemTimeTolerance is 60 s. "text": Nav.UTC holds no DateTime, nothing changes.
            Assert.Equal(checkedErrorAlarms, _master.Value["time_" + masterAhead]);
        }

        [Fact]
        public void TheSystemTimeAlarmNamesThisMachineOnceOnThePanelAndInTheLog()
        {
            string text = "System time of " + Environment.MachineName + " differs from the master's";
            Assert.Equal(text + "|SystemTime ON " + text, _master.Value["systemTimeAlarm"]);
        }

        [Fact]
        public void TheAlarmUiRunsOnlyWhileThisNodeIsOnline()
        {
            Dictionary<string, string> said = _client.Value;

            Assert.Equal("True", said["alarmUiOnline"]);
            Assert.Equal("False", said["alarmUiWhenOffline"]);
            Assert.Equal("True|True", said["onlineAgain"]);
        }

        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 1)]
        public void NoNodeStatusIsPublishedBeforeAMasterStatus(bool masterStatusKnown, int published)
        {
            // The counter is built here, so it takes this test's thread as the one to count on.
            StatusCounter counter = new StatusCounter();
            NodeStatusRegister register = NodeStatusRegister.Instance;
            MasterStatusChangedEventArgs last = register.LastMasterStatusChangedEventArgs;
            // Null stands for no known master status, and then no node status may be published.
            register.LastMasterStatusChangedEventArgs = masterStatusKnown ? new MasterStatusChangedEventArgs(MasterStatusFlags.MasterAvailable) : null;
            // The notifier is stopped so that its own thread publishes nothing while the count
            // runs.
            NodeStatusNotifier.Instance.Stop();
            EventMediatorFacade.Subscribe(counter);
            try
            {
                EventMediatorFacade.Publish(new NodeStatusRequestEventArgs());
            }
            finally
            {
                EventMediatorFacade.Unsubscribe(counter);
                // The register's previous master status is put back even if the publish throws, so
                // other tests see it unchanged.
                register.LastMasterStatusChangedEventArgs = last;
            }

            Assert.Equal(published, counter.Count);
        }

        /// <summary>
        /// A publish that fails (here a node config the status cannot be read from) is logged,
        /// and tried again only after the period (5 s), not at once.
        /// </summary>
        [Fact]
        public void AFailedNodeStatusIsTriedAgainOnlyAfterThePeriod()
        {
            // The notifier is stopped first so that the Start below begins a fresh period.
            NodeStatusNotifier.Instance.Stop();
            string config = Path.Combine(DataDirectoryHelper.NodeConfigPath, "NodeConfig.txt");
            Gui.ResetShare();
            Directory.CreateDirectory(DataDirectoryHelper.NodeConfigPath);
            // SimulateMode holds a value the status cannot be read from, so each publish attempt
            // fails with a FormatException.
            File.WriteAllText(config, "MasterNode=" + Environment.MachineName + "\nSimulateMode=unknown\n");
            NodeStatusRegister register = NodeStatusRegister.Instance;
            MasterStatusChangedEventArgs last = register.LastMasterStatusChangedEventArgs;
            register.LastMasterStatusChangedEventArgs = new MasterStatusChangedEventArgs(MasterStatusFlags.MasterAvailable);
            FailureCounter failures = new FailureCounter();
            Trace.Listeners.Add(failures);
            try
            {
                NodeStatusNotifier.Instance.Start();
                // One second is well inside the 5 s period, so only the attempt made at Start can
                // have failed in that time.
                Thread.Sleep(1000);
                NodeStatusNotifier.Instance.Stop();
            }
            finally
            {
                Trace.Listeners.Remove(failures);
                register.LastMasterStatusChangedEventArgs = last;
                Gui.ResetShare();
            }

            // A retry at once would have logged a second FormatException.
            Assert.Equal(1, failures.Count);
        }

        [Theory]
        [InlineData(true, MasterStatusFlags.None, false)]
        [InlineData(false, MasterStatusFlags.None, true)]
        [InlineData(false, MasterStatusFlags.MasterAvailable, false)]
        public void TheMasterStatusDialogShowsWhenNoMasterUnlessTheSplashHoldsItBack(bool splashUp, MasterStatusFlags flags, bool shown)
        {
            bool wasShown = false;
            Gui.Run(() =>
            {
                // The inhibit flag is set for this call only and is cleared before the dialog
                // closes, so later code is not held back.
                MasterStatusDialog.InhibitMasterStatusDialog = splashUp;
                MasterStatusDialog.ShowMasterStatusDialogIfNecessary(new MasterStatusChangedEventArgs(flags), null);
                // The dialog is looked up among the open forms by its name.
                System.Windows.Forms.Form dialog = System.Windows.Forms.Application.OpenForms["MasterStatusDialog"];
                wasShown = dialog != null;
                MasterStatusDialog.InhibitMasterStatusDialog = false;
                if (wasShown)
                {
                    dialog.Close();
                }
            });

            Assert.Equal(shown, wasShown);
        }

        #endregion

        private class FailureCounter : TraceListener
        {
            public int Count;

            /// <summary>
            /// Only WriteLine is counted, and Write calls are dropped.
            /// </summary>
            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                if (message.Contains("Exception published: System.FormatException"))
                {
                    Count++;
                }
            }
        }

        private class StatusCounter
        {
            private readonly Thread _thread = Thread.CurrentThread;

            public int Count;

            /// <summary>
            /// The handler is subscribed by attribute and takes no arguments, because only the call
            /// itself is counted.
            /// </summary>
            [EventHandler(typeof(NodeStatusNotificationEventArgs))]
            private void OnNodeStatus()
            {
                // Only the answer to the request (on this thread), not the notifier's own thread.
                if (Thread.CurrentThread == _thread)
                {
                    Count++;
                }
            }
        }
    }
}
