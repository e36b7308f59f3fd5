using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SharedLocalModules;
using Xunit;

namespace Torrimex.Navsuite.Tests
{
    /// <summary>
    /// Core services: the event mediator, the node configuration, alarms, the master and the UI mode.
    /// </summary>
    public class CoreTests
    {
        #region Subscribers

        private class ProbeEventArgs : PublishableEventArgs
        {
            public ProbeEventArgs(string name, int count, object extra)
                : base(name, count, extra)
            {
            }
        }

        private class Probe
        {
            public readonly List<object[]> Calls = new List<object[]>();
            public int ThreadId;
            public Form FormToClose;

            [EventHandler(typeof(ProbeEventArgs))]
            private void Bare()
            {
                Calls.Add(new object[] { "bare" });
            }

            [EventHandler(typeof(ProbeEventArgs))]
            private void WithArgs(ProbeEventArgs args)
            {
                Calls.Add(new object[] { args });
            }

            [EventHandler(typeof(ProbeEventArgs))]
            private void WithValues(string name, int count, object extra)
            {
                Calls.Add(new object[] { name, count, extra });
            }

            [EventHandler(typeof(ProbeEventArgs))]
            private void WithParams(string name, params object[] rest)
            {
                Calls.Add(new object[] { name, rest });
            }

            [EventHandler(typeof(NodeStatusRequestEventArgs), true)]
            private void OnGui()
            {
                ThreadId = Thread.CurrentThread.ManagedThreadId;
                FormToClose.Close();
            }

            [EventHandler(typeof(AlarmEventArgs))]
            private void OnAlarm(Guid alarmEventID, string alarmID, AttributeSetting major, AttributeSetting minor,
                AttributeSetting clearsAfterTimeout, int timeOut, AlarmLevel level, Audible audible, State state,
                string message, string[] alarmValues, string alarmUnits, AttributeSetting userSettable)
            {
                Calls.Add(new object[] { alarmEventID, alarmID, major, state, message });
            }

            [EventHandler(typeof(UIModeChangedEventArgs))]
            private void OnUIModeChanged(UIMode mode)
            {
                Calls.Add(new object[] { mode });
            }
        }

        #endregion

        #region Event mediator

        [Fact]
        public void PublishCallsEachHandlerWithWhatItTakes()
        {
            Probe probe = new Probe();
            EventMediatorFacade.Subscribe(probe);
            ProbeEventArgs args = new ProbeEventArgs("a", 2, null);

            EventMediatorFacade.Publish(args);
            EventMediatorFacade.Unsubscribe(probe);

            Assert.Equal(4, probe.Calls.Count);
            Assert.Contains(probe.Calls, call => "bare".Equals(call[0]));
            Assert.Contains(probe.Calls, call => call[0] == args);
            Assert.Contains(probe.Calls, call => call.Length == 3 && "a".Equals(call[0]) && 2.Equals(call[1]) && call[2] == null);
            Assert.Contains(probe.Calls, call => call.Length == 2 && call[1] is object[] && ((object[])call[1]).Length == 2);
        }

        [Fact]
        public void NothingIsCalledWhilePublishingIsOffOrAfterUnsubscribe()
        {
            Probe probe = new Probe();
            EventMediatorFacade.Subscribe(probe);

            EventMediatorFacade.AllowPublish = false;
            EventMediatorFacade.Publish(new ProbeEventArgs("a", 1, null));
            EventMediatorFacade.AllowPublish = true;
            EventMediatorFacade.Unsubscribe(probe);
            EventMediatorFacade.Publish(new ProbeEventArgs("a", 1, null));

            Assert.Empty(probe.Calls);
        }

        [Fact]
        public void GuiThreadHandlerRunsOnTheMessageLoopThread()
        {
            Probe probe = new Probe();
            int guiThread = 0;

            Gui.Run(() =>
            {
                guiThread = Thread.CurrentThread.ManagedThreadId;
                // A quit left queued by an earlier test's Application.Exit would end the loop at once.
                Application.DoEvents();
                probe.FormToClose = new Form { ShowInTaskbar = false };
                probe.FormToClose.Shown += (sender, e) =>
                    new Thread(() => EventMediatorFacade.Publish(new NodeStatusRequestEventArgs())).Start();
                EventMediatorFacade.Subscribe(probe);
                SingletonApplicationContext.RunApp(probe.FormToClose);
            });
            EventMediatorFacade.Unsubscribe(probe);

            Assert.Equal(guiThread, probe.ThreadId);
        }

        [Fact]
        public void AnEventHandlerInvokedWithoutArgumentsGetsEmptyEventArgs()
        {
            EventArgs received = null;

            Gui.Run(() => SingletonApplicationContext.Invoke(new EventHandler((sender, e) => received = e), true));

            Assert.Same(EventArgs.Empty, received);
        }

        #endregion

        #region Node configuration and master

        [Theory]
        [InlineData("localhost", false)]
        [InlineData("upper", true)]
        public void IsMasterWhenTheMasterNodeIsThisMachineWhateverItsCase(string masterNode, bool isMaster)
        {
            Gui.ResetShare();
            Assert.Equal("localhost", NodeConfigHelper.Instance.MasterNode);

            NodeConfigHelper.Instance.MasterNode = masterNode == "upper" ? Environment.MachineName.ToUpper() : masterNode;

            Assert.Equal(isMaster, NodeConfigHelper.Instance.IsMaster);
        }

        #endregion

        #region UI mode

        [Fact]
        public void TogglingTheModePublishesTheNewMode()
        {
            Probe probe = new Probe();
            EventMediatorFacade.Subscribe(probe);
            UIModeHandler handler = SharedModuleManager.UIModeHandler;
            handler.Mode = UIMode.Menu;

            handler.ToggleMode();
            handler.ToggleMode();
            EventMediatorFacade.Unsubscribe(probe);

            Assert.Equal(new[] { UIMode.Pan, UIMode.Menu }, probe.Calls.ConvertAll(call => (UIMode)call[0]).ToArray());
        }

        #endregion
    }
}
