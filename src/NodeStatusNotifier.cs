/*
 * Publishes a snapshot of this machine's node status through the event mediator, both from a
 * repeating background thread and when a NodeStatusRequestEventArgs event arrives. The single
 * instance is built in the static constructor, which subscribes it to the mediator and to network
 * availability changes. A network coming up starts the thread, and a network going down stops it.
 * Start creates a thread only while none is held, so repeated availability events don't spawn
 * extra publishers. Shutdown detaches the availability handlers before stopping the thread.
 */
using System;
using System.Security.Permissions;
using System.Threading;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.Common;
using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.DatabaseServer;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.ServerStatusTracking;

namespace Torrimex.Navsuite
{
    public class NodeStatusNotifier
    {
        public static NodeStatusNotifier Instance
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _Instance; }
        }

        static NodeStatusNotifier()
        {
            // The registry records InProgress before the private constructor runs and Complete
            // after it returns; DeclaringType here resolves to NodeStatusNotifier.
            SingletonRegistry.SetInstantiationState(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.InProgress);
            _Instance = new NodeStatusNotifier();
            SingletonRegistry.SetInstantiationState(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Complete);
        }


        [StrongNameIdentityPermission(SecurityAction.Demand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001006F1F6A263BACCEBA23AA9400DDE9354FE7779BF2CB7B79813971BCD9A66FB23692ACA9BC3786937DBF9FAC296E6C407C4EB3B71DFD8703A10311512639EF1A18B557EC1D8E2984EDA208E4C0D41B8D779552CB4795B0958EDECE2F0969A297CA6DCEA5D1A3DB09FB9CCB0D044BBDA1654CCFFDEBF8EF5A0E0DDB57885F4394C0")]
        private NodeStatusNotifier()
        {
            // Set before any subscription, because the availability setup below can start the
            // publishing thread at once and every published snapshot reads this name.
            _MachineName = Environment.MachineName;

            EventMediatorFacade.Subscribe(this);
            SetupNetworkStatusListenerEventHandler();

        }

        public NetworkAvailabilityHandler _NetworkAvailabilityHandler;


        private static NodeStatusNotifier _Instance;

        public void SetupNetworkStatusListenerEventHandler()
        {
            _NetworkAvailabilityHandler = NetworkAvailabilityHandler.Instance;
            _NetworkAvailabilityHandler.NetworkAvailable += new NetworkAvailabilityHandler.AvailabilityChangedHandler(HandleNetworkAvailable);
            _NetworkAvailabilityHandler.NetworkUnavailable += new NetworkAvailabilityHandler.AvailabilityChangedHandler(HandleNetworkUnavailable);

            // Handles a network that is already available when the handlers are attached, by
            // starting the thread directly.
            if (_NetworkAvailabilityHandler.IsNetworkAvailable)
            {
                HandleNetworkAvailable();
            }

        }

        private void HandleNetworkAvailable()
        {
            Start();
        }
        private void HandleNetworkUnavailable()
        {
            Stop();
        }


        private string _MachineName;
        #region Public methods

        private Thread _NodeStatusNotifierThread;

        public void Start()
        {            
            // A held thread means publishing is already running, so a second NetworkAvailable
            // event or Start call does nothing.
            if (_NodeStatusNotifierThread == null)
            {
                _NodeStatusNotifierThread = new Thread(new ThreadStart(NodeStatusNotifierThread));
                // As a background thread it doesn't keep the process alive on exit.
                _NodeStatusNotifierThread.IsBackground = true;
                _NodeStatusNotifierThread.Name = "NodeStatusNotifierThread";
                _NodeStatusNotifierThread.Priority = ThreadPriority.AboveNormal;

                _NodeStatusNotifierThread.Start();
            }


        }

        public void Shutdown()
        {
            // The registry state changes before teardown, so it already reads as shut down while
            // the handlers are removed and the thread is stopped.
            SingletonRegistry.SetInstantiationState(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.CompletedAndShutdownCalled);

            // Removing a newly built delegate works because delegates compare equal by target and
            // method, so these lines detach the handlers added in
            // SetupNetworkStatusListenerEventHandler.
            _NetworkAvailabilityHandler.NetworkAvailable -= new NetworkAvailabilityHandler.AvailabilityChangedHandler(HandleNetworkAvailable);
            _NetworkAvailabilityHandler.NetworkUnavailable -= new NetworkAvailabilityHandler.AvailabilityChangedHandler(HandleNetworkUnavailable);
            Stop();
        }

        #endregion Public methods


        private void NodeStatusNotifierThread()
        {
            ThreadMonitor.LogThreadID(Thread.CurrentThread);
            // Publishing repeats every NodeStatusNotificationPeriod. Interrupt and abort end the
            // loop; any other error is logged and the loop goes on after the same wait.
            while (true)
            {
                try
                {
                    // The inner try keeps a failed publish on the normal path to the Sleep below;
                    // without it the outer catch would loop straight back into PublishNodeStatus
                    // with no wait.
                    try
                    {
                        PublishNodeStatus();
                    }
                    catch (Exception exc) when (!(exc is ThreadInterruptedException || exc is ThreadAbortException))
                    {
                        ExceptionManager.Publish(exc);
                    }
                    // Thread.Sleep throws ThreadInterruptedException when the thread is
                    // interrupted, which is how an interrupt during the wait reaches the break
                    // below.
                    Thread.Sleep(AppSettingsHelper.NodeStatusNotificationPeriod);
                }
                catch (ThreadInterruptedException)
                {
                    break;
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (Exception exc)
                {
                    ExceptionManager.Publish(exc);
                }

            }


        }

        private void PublishNodeStatus()
        {
            MasterStatusChangedEventArgs latestMasterStatusChangedEventArgs = NodeStatusRegister.Instance.LastMasterStatusChangedEventArgs;

            // Until a master status change has been recorded, nothing is published, either from
            // the loop or on request.
            if (latestMasterStatusChangedEventArgs == null)
            {
                return;
            }

            // The snapshot combines this machine's name, node configuration, register state,
            // master status flags, database update times and schema versions; the timestamp is
            // local time from DateTime.Now.
            NodeStatusNotificationEventArgs nodeStatus = new NodeStatusNotificationEventArgs(
                DateTime.Now,
                _MachineName,
                NodeConfigHelper.Instance.MasterNode,
                NodeStatusRegister.Instance.ReadyToActAsMaster,
                SoftwareVersionHelper.SoftwareVersion,
                latestMasterStatusChangedEventArgs.MasterStatusFlags,
                NodeStatusRegister.Instance.TimeLastCallToMasterFailed,
                NodeConfigHelper.Instance.SimulateMode,
                DatabaseFacade.Instance.LastLocalDataUpdate,
                DatabaseFacade.Instance.LastGlobalDataUpdate,
                DatabaseVersion.SchemaVersions);

            EventMediatorFacade.Publish(nodeStatus);
        }


        public void Stop()
        {
            ThreadKiller.Kill(ref _NodeStatusNotifierThread);
        }



        /// <summary>
        /// Runs PublishNodeStatus directly, independent of the periodic loop and of whether that
        /// loop is running, so status can still be published on request after Stop.
        /// </summary>
        [EventHandler(typeof(NodeStatusRequestEventArgs))]
        private void HandleNodeStatusRequestEventArgs()
        {
            PublishNodeStatus();
        }
    }
}
