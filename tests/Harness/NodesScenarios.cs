using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.AlarmUserInterface;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.ClientChannelHandling;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.DateTimeProvider;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.DataCacheServer;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.ModelServer;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.UI;
using Welmelio.SimNet;

namespace Torrimex.Navsuite.Harness
{
    /// <summary>
    /// Scenarios of alarms, node status and master/client events, published through the
    /// program's event mediator as another node or a device would send them.
    /// </summary>
    internal static partial class Harness
    {
        private const string OtherNode = "OTHERNODE";

        private static Func<bool>[] _nodesSteps;
        private static int _nodesStep;
        private static DateTime _nodesWaitUntil;
        private static NodesListener _nodes;
        private static bool _otherNodePublishing;
        private static DateTime _otherNodeLast;

        #region Scenarios

        /// <summary>
        /// This node is the master: alarms and their UI, the time check, node status, shutdown
        /// node selection and application management; it ends with a chart database reload
        /// started here (the program exits).
        /// </summary>
        private static bool Scenario_nodes_master()
        {
            return RunSteps(() => new Func<bool>[]
            {
                Begin,
                () => { Say("alarmUiAtStart", AlarmUi != null); return Wait(1500); },
                () =>
                {
                    // The user puts the cameras page up and picks the camera pane (an audio source).
                    Panes.ChangeCurrentPage("NS02", true, true, true);
                    Panes.SetActivePane(Panes.FindPanes(ApplicationType.AxisCamera)[0]);
                    Say("audioPane", Panes.ActiveAudioPane == null ? "none" : Panes.ActiveAudioPane.GetType().Name);
                    // The user leaves the menu (as a long menu-key press does on the pane).
                    Panes.ActivePane.ToggleMenuMode();
                    Say("uiModeBefore", SharedModuleManager.UIModeHandler.Mode + "|" + Panes.MenuVisible);
                    FromDevice(SimNetMulticastEvents.RaiseBusOff);
                    return Wait(300);
                },
                () =>
                {
                    SayAlarmUi("busOff");
                    Say("uiModeAfter", SharedModuleManager.UIModeHandler.Mode + "|" + Panes.MenuVisible);
                    Key(Keys.Return);
                    SayAlarmUi("tick");
                    FromDevice(SimNetMulticastEvents.RaiseBusOn);
                    return Wait(300);
                },
                () =>
                {
                    Say("alarmLogTop", AlarmUi.LogLines[0].Substring(9));
                    // With the sticky menu turned off in setup, the chart page hides its menu in pan mode.
                    Panes.ChangeCurrentPage("Factory", true, true, true);
                    Panes.StickyMenu = false;
                    // The pane mode is worked out again so the new sticky-menu setting is in force
                    // before the bus-off alarm.
                    SharedModuleManager.UIModeHandler.SetPaneModeAndNotify();
                    Say("chartPageModeBefore", SharedModuleManager.UIModeHandler.Mode + "|" + Panes.MenuVisible);
                    FromDevice(SimNetMulticastEvents.RaiseBusOff);
                    return Wait(300);
                },
                () =>
                {
                    Say("chartPageModeAfter", SharedModuleManager.UIModeHandler.Mode + "|" + Panes.MenuVisible);
                    Key(Keys.Escape);
                    SayAlarmUi("cross");
                    FromDevice(SimNetMulticastEvents.RaiseBusOn);
                    Key(Keys.F7);
                    Say("logFormAfterF7", LogFormVisible);
                    FromOtherNode(new AlarmAdminEventArgs());
                    return Wait(300);
                },
                () =>
                {
                    Say("logFormAfterAdmin", LogFormVisible);
                    SayTimeChecks();
                    return true;
                },
                () =>
                {
                    Say("systemTimeAlarm", AlarmUi.Panel.AlarmText + "|" + AlarmUi.LogLines[0].Substring(9));
                    int before = _nodes.OwnStatuses.Count;
                    EventMediatorFacade.Publish(new NodeStatusRequestEventArgs());
                    Say("statusOnRequest", _nodes.OwnStatuses.Count - before);
                    object[] status = _nodes.OwnStatuses.Last();
                    Say("statusFields", string.Join("|", status[1], status[2], status[3], status[4], status[5], status[7], ((IDictionary)status[10]).Count));
                    // The mark makes the next step count only the statuses published during the 3
                    // s wait.
                    _nodes.Mark = _nodes.OwnStatuses.Count;
                    return Wait(3000);
                },
                () =>
                {
                    Say("statusesIn3s", _nodes.OwnStatuses.Count - _nodes.Mark);
                    NetworkChanged(false);
                    // The statuses are counted from here, so the next step reports only those sent
                    // while the network is down.
                    _nodes.Mark = _nodes.OwnStatuses.Count;
                    return Wait(2500);
                },
                () =>
                {
                    Say("statusesWhileNetworkDown", _nodes.OwnStatuses.Count - _nodes.Mark);
                    NetworkChanged(true);
                    _nodes.Mark = _nodes.OwnStatuses.Count;
                    return Wait(2500);
                },
                () =>
                {
                    Say("statusesAfterNetworkUp", _nodes.OwnStatuses.Count - _nodes.Mark);
                    // The other node gets a current ready status. STALENODE gets one an hour old
                    // and not ready, so the register shows both a valid and an invalid entry.
                    EventMediatorFacade.Publish(Status(OtherNode, DateTime.Now, true));
                    EventMediatorFacade.Publish(Status("STALENODE", DateTime.Now.AddHours(-1), false));
                    IDictionary table = NodeStatusRegister.Instance.GetNodeStatusTable();
                    Say("register", string.Join(",", new[] { Environment.MachineName, OtherNode, "STALENODE" }
                        .Select(node => node + ":" + ((NodeStatusRegisterEntry)table[node]).IsValid)));
                    Say("online", NodeStatusRegister.Instance.Online);
                    return true;
                },
                () => { PublishShutdownNodes(); return Wait(300); },
                () =>
                {
                    Say("markerAfterAllPhysicalClients", RestartClientsMarker);
                    // Removing the marker means a later check reports only markers written after
                    // this point.
                    File.Delete(Path.Combine(DataDirectoryHelper.MarkersPath, "RestartClients"));
                    // The redraws: a page without the type keeps its panes, one with it is redrawn.
                    Panes.ChangeCurrentPage("Factory", true, true, true);
                    Say("cameraAddedOnChartPage", Redrawn(() => EventMediatorFacade.Publish(new AxisCameraAddedEventArgs())));
                    Say("mediaServerOnChartPage", Redrawn(() => EventMediatorFacade.Publish(new MediaServerAvailabilityChangedEventArgs())));
                    Say("chartHandlerInitializedOnMaster", Redrawn(() => EventMediatorFacade.Publish(new MasterChartHandlerInitializedEventArgs(true))));
                    Say("rereadChartKeyOnMaster", Redrawn(() => EventMediatorFacade.Publish(new RereadChartKeyRequestedEventArgs())) + "|" + SharedModuleManager.ChartHandler.Suspended);
                    Panes.ChangeCurrentPage("NS02", true, true, true);
                    Say("cameraRemovedOnCameraPage", Redrawn(() => EventMediatorFacade.Publish(new AxisCameraRemovedEventArgs())));
                    Panes.ChangeCurrentPage("Factory", true, true, true);
                    return true;
                },
                () =>
                {
                    int restarts = _nodes.Restarts;
                    FromOtherNode(new ApplicationManagementEventArgs(AppManagementEvent.RebootNavSuite, Environment.MachineName));
                    FromOtherNode(new ApplicationManagementEventArgs(AppManagementEvent.RebootNavSuite, OtherNode));
                    FromOtherNode(new ApplicationManagementEventArgs(AppManagementEvent.MOB));
                    FromOtherNode(new ApplicationManagementEventArgs(AppManagementEvent.ChartDBReload, OtherNode, "Chart update"));
                    // Only the restarts caused by these four events remain. For example, 2 before
                    // and 5 after leaves 3.
                    _nodes.Restarts -= restarts;
                    return Wait(500);
                },
                () =>
                {
                    Say("restartsAfterReboots", _nodes.Restarts);
                    Say("chartReloadElsewhere", Panes.ActivePane.GetType().Name + "|" + ((PlainPane)Panes.ActivePane).Caption.Replace('\n', ' ') + "|"
                        + SharedModuleManager.ChartHandler.Suspended + "|" + SharedModuleManager.TidesHandler.Suspended + "|" + SharedModuleManager.Chart3DHandler.Suspended);
                    // The close started by ShutdownNavSuite is cancelled and counted, so the
                    // scenario keeps running.
                    _nodes.VetoClose = true;
                    FromOtherNode(new ApplicationManagementEventArgs(AppManagementEvent.ShutdownNavSuite));
                    return Wait(500);
                },
                () =>
                {
                    Say("shutdownNavSuite", _nodes.PowerDowns + "|" + _nodes.PowerDownExitCode + "|" + _nodes.Published.Count(e => e == AppManagementEvent.RebootNavSuiteAll));
                    // Closing is allowed again, so the final chart reload can end the program.
                    _nodes.VetoClose = false;
                    return SyncTimerSlowed();
                },
                () =>
                {
                    // Last: a chart database reload started on this machine ends the program.
                    File.WriteAllText(TidesHandler.TidesFilePath, "tides");
                    FromOtherNode(new ApplicationManagementEventArgs(AppManagementEvent.ChartDBReload, Environment.MachineName, "Chart update"));
                    // The program is expected to exit during this wait, so this step is the last
                    // one run.
                    return Wait(60000);
                }
            });
        }

        /// <summary>
        /// The user makes another node the master; it comes and goes with the network; then the
        /// user makes this node the master again, which restarts the clients.
        /// </summary>
        private static bool Scenario_nodes_client()
        {
            // This runs on every call, even during a Wait, so the other node keeps looking alive
            // as master. It sends a status at most once per 300 ms while publishing is on.
            if (_otherNodePublishing && DateTime.Now - _otherNodeLast > TimeSpan.FromMilliseconds(300))
            {
                _otherNodeLast = DateTime.Now;
                FromOtherNode(Status(OtherNode, DateTime.Now, true));
            }
            return RunSteps(() => new Func<bool>[]
            {
                Begin,
                () =>
                {
                    // Redraws are counted from before the master changes, so a redraw on losing
                    // the master shows up.
                    WatchRedraws();
                    NodeConfigHelper.Instance.MasterNode = OtherNode;
                    Say("copiedFromNewMaster", DataCacheServerSingleton.Instance.IsShutDown + "|" + DataCache.Instance.NavigationDataUpdatesEnabled);
                    return true;
                },
                () => MasterFlags == MasterStatusFlags.None && Wait(500),
                () =>
                {
                    Say("masterUnavailable", string.Join("|", NodeConfigHelper.Instance.IsMaster, ModelServer.ModelServer.Running,
                        ModelServerFacade.ProxyValid, NodeStatusRegister.Instance.ReadyToActAsMaster, SharedModuleManager.ChartHandler.MasterAvailable));
                    Say("masterStatusDialog", MasterStatusShown);
                    Say("redrawnOnUnavailable", _nodes.Redraws > 0);
                    WatchRedraws();
                    // The other node's statuses start, so it becomes the available master.
                    _otherNodePublishing = true;
                    return true;
                },
                () => MasterFlags == MasterStatusFlags.MasterAvailable && Wait(500),
                () =>
                {
                    Say("masterAvailable", string.Join("|", ModelServerFacade.ProxyValid, DataCacheServerFacade.ProxyValid,
                        DateTime.Now - DataCache.Instance.LastRefresh < TimeSpan.FromSeconds(5), ClientChannelHandler.Instance.Initialized,
                        SharedModuleManager.ChartHandler.MasterAvailable, SharedModuleManager.ChartHandler.MasterIsLocal,
                        _nodes.Redraws > 0));
                    Say("masterStatusDialogAfter", MasterStatusShown);
                    Say("alarmUiOnline", AlarmUi != null);
                    Say("chartHandlerInitializedOnClient", Redrawn(() => FromOtherNode(new MasterChartHandlerInitializedEventArgs(true))));
                    PublishShutdownNodes();
                    return Wait(300);
                },
                () =>
                {
                    NetworkChanged(false);
                    return true;
                },
                () =>
                {
                    // This node's own status goes stale first, then the master's stops coming.
                    _otherNodePublishing = NodeStatusRegister.Instance.Online;
                    // The step repeats until the register reports this node offline. From then on
                    // the master's statuses stop.
                    return !_otherNodePublishing;
                },
                () => MasterFlags == MasterStatusFlags.None && Wait(500),
                () =>
                {
                    Say("alarmUiWhenOffline", AlarmUi != null);
                    NetworkChanged(true);
                    // With the network back, the other node publishes again so the master becomes
                    // available once more.
                    _otherNodePublishing = true;
                    return true;
                },
                () => MasterFlags == MasterStatusFlags.MasterAvailable && Wait(500),
                () =>
                {
                    Say("onlineAgain", NodeStatusRegister.Instance.Online + "|" + (AlarmUi != null));
                    _nodes.VetoClose = true;
                    FromOtherNode(new ApplicationManagementEventArgs(AppManagementEvent.ShutdownNavSuite));
                    return Wait(500);
                },
                () =>
                {
                    Say("shutdownNavSuite", _nodes.PowerDowns + "|" + _nodes.PowerDownExitCode + "|" + _nodes.Published.Count(e => e == AppManagementEvent.RebootNavSuiteAll));
                    _nodes.VetoClose = false;
                    // The counters are cleared so masterSetHere and nextMasterStartup show only
                    // what making this node master causes.
                    _nodes.Restarts = 0;
                    _nodes.ShutdownNodes.Clear();
                    NodeConfigHelper.Instance.MasterNode = Environment.MachineName;
                    Say("masterSetHere", RestartClientsMarker + "|" + _nodes.Restarts);
                    return true;
                },
                () => NodeStatusRegister.Instance.ReadyToActAsMaster && Wait(500),
                () =>
                {
                    Say("nextMasterStartup", RestartClientsMarker + "|" + string.Join(",", _nodes.ShutdownNodes));
                    return true;
                }
            });
        }

        #endregion

        #region Steps

        /// <summary>
        /// Drives one scenario a call at a time. It returns true only once the last step has
        /// succeeded, and false while a step is still pending.
        /// </summary>
        private static bool RunSteps(Func<Func<bool>[]> steps)
        {
            // The step array is built on the first call only. Later calls ignore the argument and
            // keep the static step index, so a process runs one scenario.
            if (_nodesSteps == null)
            {
                _nodesSteps = steps();
            }
            // While a Wait is pending, no step runs at all, so a delay set by one step holds back
            // the next one.
            if (DateTime.Now < _nodesWaitUntil)
            {
                return false;
            }
            // A step that returns false stays current and is called again next time. Steps like
            // "MasterFlags == X && Wait(500)" use this to poll until the condition holds, and then
            // add the delay.
            if (_nodesSteps[_nodesStep]())
            {
                _nodesStep++;
            }
            return _nodesStep == _nodesSteps.Length;
        }

        /// <summary>
        /// Done, after the program had the time to act.
        /// </summary>
        private static bool Wait(int milliseconds)
        {
            // The step counts as done and the delay applies to the next step. For example,
            // Wait(1500) at 12:00:00.000 lets the next step run on the first call at or after
            // 12:00:01.500.
            _nodesWaitUntil = DateTime.Now.AddMilliseconds(milliseconds);
            return true;
        }

        /// <summary>
        /// Listens to what the nodes publish; a restart request is recorded instead of restarting
        /// the process.
        /// </summary>
        private static bool Begin()
        {
            _nodes = new NodesListener();
            EventMediatorFacade.Subscribe(_nodes);
            // The program's own restart handler is removed so a restart request cannot end the
            // harness process. Requests are only counted.
            AppRestarter.Instance.RestartApplicationRequested -= Handler<EventHandler>("HandleRestartApplication");
            AppRestarter.Instance.RestartApplicationRequested += (sender, e) => _nodes.Restarts++;
            // While VetoClose is set, the close is cancelled and counted, and the exit code the
            // startup chose is kept. Shutdown steps can then check it while the program keeps
            // running.
            frmMain.Instance.FormClosing += (sender, e) =>
            {
                if (_nodes.VetoClose)
                {
                    _nodes.PowerDowns++;
                    _nodes.PowerDownExitCode = _startup.ExitCode;
                    e.Cancel = true;
                }
            };
            return true;
        }

        #endregion

        #region What the scenarios do and see

        private static PaneContentManager Panes
        {
            get { return frmMain.Instance.PaneContentManager; }
        }

        private static AlarmUserInterfaceController AlarmUi
        {
            get { return Get<AlarmUserInterfaceController>(frmMain.Instance, "_alarmUserInterfaceController"); }
        }

        private static bool LogFormVisible
        {
            get { return Get<Form>(AlarmUi, "_logForm").Visible; }
        }

        /// <summary>
        /// The master status dialog's text, or "none" when it is not on show.
        /// </summary>
        private static string MasterStatusShown
        {
            get
            {
                Form dialog = OpenForm("MasterStatusDialog");
                return dialog == null ? "none" : dialog.Controls[0].Text;
            }
        }

        private static MasterStatusFlags MasterFlags
        {
            get
            {
                MasterStatusChangedEventArgs last = NodeStatusRegister.Instance.LastMasterStatusChangedEventArgs;
                // Before any master status change, this gives a value equal to neither None nor
                // MasterAvailable. Steps waiting on those flags therefore keep polling until the
                // first change arrives.
                return last == null ? (MasterStatusFlags)(-1) : last.MasterStatusFlags;
            }
        }

        private static bool RestartClientsMarker
        {
            get { return File.Exists(Path.Combine(DataDirectoryHelper.MarkersPath, "RestartClients")); }
        }

        private static void SayAlarmUi(string name)
        {
            AlarmControlPanelForm panel = AlarmUi.Panel;
            Say(name, string.Join("|", panel.Visible, panel.AlarmText, AlarmUi.IsBeeperOn,
                Panes.ActiveAudioPane == null ? "none" : Panes.ActiveAudioPane.Muted.ToString()));
        }

        /// <summary>
        /// The time check against the master's time on "Nav.UTC": "checked|UtcError seconds|SystemTime alarms".
        /// </summary>
        private static void SayTimeChecks()
        {
            Say("syncInterval", Get<System.Timers.Timer>(_startup, "_SyncTimer").Interval);
            foreach (KeyValuePair<string, object> offset in new Dictionary<string, object>
            {
                { "5s", DateTime.UtcNow.AddSeconds(5) }, { "30s", DateTime.UtcNow.AddSeconds(30) },
                { "2min", DateTime.UtcNow.AddMinutes(2) }, { "minus2min", DateTime.UtcNow.AddMinutes(-2) }, { "text", "12:00" }
            })
            {
                // Each value is set as the master's time and checked at once. The change in
                // SystemTimeAlarms counts the alarms that one check raised.
                ChannelManager.ChannelManager.Instance.SetValue("Nav.UTC", offset.Value);
                int alarms = _nodes.SystemTimeAlarms;
                bool checkedTime = _startup.CheckTimeOffset(true);
                // The error is kept in ticks and is logged in whole seconds. For example,
                // 300,000,000 ticks gives 30.
                Say("time_" + offset.Key, checkedTime + "|" + Math.Round(TimeSpan.FromTicks(NSDateTime.Instance.UtcError).TotalSeconds) + "|" + (_nodes.SystemTimeAlarms - alarms));
            }
            // The master's time is left 2 minutes ahead. The alarm count is marked so
            // SyncTimerSlowed reports only alarms from the timer's own check.
            ChannelManager.ChannelManager.Instance.SetValue("Nav.UTC", DateTime.UtcNow.AddMinutes(2));
            _nodes.TimeAlarmsMark = _nodes.SystemTimeAlarms;
        }

        /// <summary>
        /// Waits for the sync timer's first check (10 s after startup), after which it runs slowly.
        /// </summary>
        private static bool SyncTimerSlowed()
        {
            double interval = Get<System.Timers.Timer>(_startup, "_SyncTimer").Interval;
            // While the interval is still 10 s, the first check has not run, so the step polls
            // again.
            if (interval == 10000)
            {
                return false;
            }
            Say("syncIntervalAfterCheck", interval + "|" + (_nodes.SystemTimeAlarms - _nodes.TimeAlarmsMark));
            return true;
        }

        /// <summary>
        /// Each node type with its own shutdown type, so the log tells which ones this node acted on.
        /// </summary>
        private static void PublishShutdownNodes()
        {
            // With the count reset, restartsOnShutdownNodes reports only restarts caused by the
            // five publications below.
            _nodes.Restarts = 0;
            EventMediatorFacade.Publish(new ShutdownNodesEventArgs(NodeTypesToShutdown.ThisNode, ShutdownType.Standby));
            EventMediatorFacade.Publish(new ShutdownNodesEventArgs(NodeTypesToShutdown.OtherNodes, ShutdownType.Hibernate));
            EventMediatorFacade.Publish(new ShutdownNodesEventArgs(NodeTypesToShutdown.AllNodes, ShutdownType.Off));
            EventMediatorFacade.Publish(new ShutdownNodesEventArgs(NodeTypesToShutdown.AllPhysicalClients, ShutdownType.RestartPhysical));
            EventMediatorFacade.Publish(new ShutdownNodesEventArgs(NodeTypesToShutdown.AllNodes, ShutdownType.Restart));
            Say("restartsOnShutdownNodes", _nodes.Restarts);
        }

        /// <summary>
        /// True when the event redrew the page (its first pane was taken off and put back, or replaced).
        /// </summary>
        private static bool Redrawn(Action publish)
        {
            // Only the first pane is watched. Changes raised before publish returns are counted.
            PaneBaseControl before = Get<PaneBaseControl[]>(Panes, "_panes")[0];
            int changes = 0;
            EventHandler count = (sender, e) => changes++;
            before.VisibleChanged += count;
            before.ParentChanged += count;
            publish();
            before.VisibleChanged -= count;
            before.ParentChanged -= count;
            // A first pane that was replaced counts as a redraw, even when the old one raised no
            // events.
            return changes > 0 || !ReferenceEquals(before, Get<PaneBaseControl[]>(Panes, "_panes")[0]);
        }

        /// <summary>
        /// Counts the redraws of the page from now on (its first pane taken off and put back).
        /// </summary>
        private static void WatchRedraws()
        {
            // The count starts again at zero for the phase that follows.
            _nodes.Redraws = 0;
            PaneBaseControl pane = Get<PaneBaseControl[]>(Panes, "_panes")[0];
            pane.VisibleChanged += (sender, e) => _nodes.Redraws++;
            pane.ParentChanged += (sender, e) => _nodes.Redraws++;
        }

        private static NodeStatusNotificationEventArgs Status(string machine, DateTime time, bool ready)
        {
            return new NodeStatusNotificationEventArgs(time, machine, machine, ready, "1.0", MasterStatusFlags.MasterAvailable | MasterStatusFlags.MasterIsLocal,
                DateTime.MinValue, false, time, time, new Hashtable());
        }

        /// <summary>
        /// Published from another thread, as the network delivers another node's events; waited for.
        /// </summary>
        private static void FromOtherNode(PublishableEventArgs args)
        {
            // The loop pumps the UI message loop instead of blocking on the thread. Handlers that
            // hand work to the UI thread can then finish, and the publish completes before the
            // step goes on.
            Thread thread = new Thread(() => EventMediatorFacade.Publish(args));
            thread.Start();
            while (thread.IsAlive)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Raised on the device's own thread, not waited for.
        /// </summary>
        private static void FromDevice(Action raise)
        {
            // Nothing waits here, so callers follow this with a Wait to give the handlers time.
            ThreadPool.QueueUserWorkItem(state => raise());
        }

        /// <summary>
        /// The operating system telling the program, on a thread of its own, that the network
        /// went down or came up.
        /// </summary>
        private static void NetworkChanged(bool available)
        {
            // The event args are built by reflection with the availability flag, because their
            // constructor is not called through public code here.
            object args = Activator.CreateInstance(typeof(NetworkAvailabilityEventArgs), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { available }, null);
            Thread thread = new Thread(() =>
            {
                // Both handlers get a null sender and the same args, on one background thread, as
                // the operating system would send them.
                typeof(NetworkAvailabilityHandler).GetMethod("HandleNetworkAvailabilityChanged", Members).Invoke(NetworkAvailabilityHandler.Instance, new[] { null, args });
                typeof(NavSuiteStartup).GetMethod("NetworkChange_NetworkAvailabilityChanged", Members).Invoke(_startup, new[] { null, args });
            });
            thread.Start();
            while (thread.IsAlive)
            {
                Application.DoEvents();
            }
        }

        #endregion

        /// <summary>
        /// Records what the nodes publish, for the scenarios to read and log.
        /// </summary>
        private class NodesListener
        {
            public readonly List<object[]> OwnStatuses = new List<object[]>();
            public readonly List<AppManagementEvent> Published = new List<AppManagementEvent>();
            public readonly List<string> ShutdownNodes = new List<string>();
            public int Mark;
            public int Restarts;
            public int PowerDowns;
            public int Redraws;
            public NavsuiteExitCodes PowerDownExitCode;
            public int TimeAlarmsMark;
            public int SystemTimeAlarms;
            public bool VetoClose;

            [EventHandler(typeof(NodeStatusNotificationEventArgs))]
            private void OnNodeStatus(NodeStatusNotificationEventArgs args)
            {
                // Only statuses whose Values[1] is this machine's name are kept. The statuses
                // published here for OTHERNODE and STALENODE are left out of the counts.
                if ((string)args.Values[1] == Environment.MachineName)
                {
                    // Statuses can be published from other threads, such as the one in
                    // FromOtherNode.
                    lock (OwnStatuses)
                    {
                        OwnStatuses.Add(args.Values);
                    }
                }
            }

            [EventHandler(typeof(AlarmEventArgs))]
            private void OnAlarm(Guid eventId, string alarmId, AttributeSetting major, AttributeSetting minor, AttributeSetting clears, int timeOut,
                AlarmLevel level, Audible audible, State state, string message, string[] values, string units, AttributeSetting userSettable)
            {
                if (alarmId == "SystemTime" && state == State.On)
                {
                    // Alarms can be raised on device or other-node threads, so the count is raised
                    // atomically.
                    Interlocked.Increment(ref SystemTimeAlarms);
                }
            }

            [EventHandler(typeof(ApplicationManagementEventArgs))]
            private void OnApplicationManagement(AppManagementEvent managementEvent, params object[] values)
            {
                Published.Add(managementEvent);
            }

            [EventHandler(typeof(ShutdownNodesEventArgs))]
            private void OnShutdownNodes(NodeTypesToShutdown nodes, ShutdownType type)
            {
                ShutdownNodes.Add(nodes + "|" + type);
            }

            [EventHandler(typeof(ShutdownStartedEventArgs))]
            private void OnShutdownStarted()
            {
                // The last master step writes the tides file just before, so this shows whether it
                // is still there when shutdown starts.
                Say("shutdownStarted", (int)_startup.ExitCode + "|" + File.Exists(TidesHandler.TidesFilePath));
            }
        }
    }
}
