using System;
using System.Collections;
using System.Threading;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Toolkit.ExceptionManagement;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// Follows the master. Once enabled, on the node that is master it raises
    /// MasterStartingLocally and records the master as available and local. On a client it
    /// checks every notification period whether the master's published status is recent and
    /// ready, and raises MasterAvailable or MasterUnavailable when that changes. Every change of
    /// the master status is recorded in the NodeStatusRegister and raised as
    /// AfterMasterStatusChanged. A change of the configured master node is passed on as
    /// BeforeMasterNodeChanged and AfterMasterNodeSet.
    /// </summary>
    public class MasterAvailabilityHandler
    {
        #region Fields

        private static readonly MasterAvailabilityHandler _instance = new MasterAvailabilityHandler();

        // _lock guards enabling and the timer; _checkLock serialises the checks, which raise the
        // events. They are apart so disabling never waits for a check's event handlers.
        private readonly object _lock = new object();
        private readonly object _checkLock = new object();
        private Timer _timer;
        private bool _enabled;
        private bool _startedLocally;

        #endregion

        private MasterAvailabilityHandler()
        {
            NodeConfigHelper.Instance.MasterNodeChanging += HandleMasterNodeChanging;
            NodeConfigHelper.Instance.MasterNodeSet += HandleMasterNodeSet;
        }

        #region Events

        public event EventHandler MasterAvailable;

        public event EventHandler MasterStartingLocally;

        public event EventHandler MasterUnavailable;

        /// <summary>
        /// (new master node, previous master node), before the change is written.
        /// </summary>
        public event Action<string, string> BeforeMasterNodeChanged;

        /// <summary>
        /// (new master node, previous master node), after the change is written.
        /// </summary>
        public event Action<string, string> AfterMasterNodeSet;

        /// <summary>
        /// (new status, previous status, node status table).
        /// </summary>
        public event Action<MasterStatusFlags, MasterStatusFlags, IDictionary> AfterMasterStatusChanged;

        #endregion

        #region Properties

        public static MasterAvailabilityHandler Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Enabling checks the master at once when this node is the master, and then every
        /// notification period.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                lock (_lock)
                {
                    if (value == _enabled)
                    {
                        return;
                    }
                    _enabled = value;
                    if (_timer != null)
                    {
                        _timer.Dispose();
                        _timer = null;
                    }
                    if (!value)
                    {
                        _startedLocally = false;
                        return;
                    }
                    int period = AppSettingsHelper.NodeStatusNotificationPeriod;
                    _timer = new Timer(state => CheckMaster(), null, period, period);
                }
                if (NodeConfigHelper.Instance.IsMaster)
                {
                    CheckMaster();
                }
            }
        }

        #endregion

        #region Public methods

        public void Shutdown()
        {
            Enabled = false;
        }

        #endregion

        #region Master checks

        private void CheckMaster()
        {
            try
            {
                lock (_checkLock)
                {
                    if (!_enabled)
                    {
                        return;
                    }
                    if (NodeConfigHelper.Instance.IsMaster)
                    {
                        if (!_startedLocally)
                        {
                            _startedLocally = true;
                            Raise(MasterStartingLocally);
                        }
                        SetStatus(MasterStatusFlags.MasterAvailable | MasterStatusFlags.MasterIsLocal);
                        return;
                    }
                    _startedLocally = false;
                    NodeStatusRegisterEntry master = NodeStatusRegister.Instance.GetEntry(NodeConfigHelper.Instance.MasterNode);
                    bool available = master != null && master.IsValid && master.ReadyToActAsMaster;
                    MasterStatusChangedEventArgs last = NodeStatusRegister.Instance.LastMasterStatusChangedEventArgs;
                    bool wasAvailable = last != null && (last.MasterStatusFlags & MasterStatusFlags.MasterAvailable) != 0;
                    if (available && !wasAvailable)
                    {
                        Raise(MasterAvailable);
                    }
                    else if (!available && (wasAvailable || last == null))
                    {
                        NodeStatusRegister.Instance.TimeLastCallToMasterFailed = DateTime.Now;
                        Raise(MasterUnavailable);
                    }
                    SetStatus(available ? MasterStatusFlags.MasterAvailable : MasterStatusFlags.None);
                }
            }
            catch (Exception exception)
            {
                ExceptionManager.Publish(exception);
            }
        }

        /// <summary>
        /// Records a changed status, raises AfterMasterStatusChanged and asks the nodes for their
        /// status, so the register soon holds this node's own.
        /// </summary>
        private void SetStatus(MasterStatusFlags flags)
        {
            NodeStatusRegister register = NodeStatusRegister.Instance;
            MasterStatusChangedEventArgs last = register.LastMasterStatusChangedEventArgs;
            if (last != null && last.MasterStatusFlags == flags)
            {
                return;
            }
            MasterStatusFlags previous = last == null ? MasterStatusFlags.None : last.MasterStatusFlags;
            register.LastMasterStatusChangedEventArgs = new MasterStatusChangedEventArgs(flags);
            Action<MasterStatusFlags, MasterStatusFlags, IDictionary> handler = AfterMasterStatusChanged;
            if (handler != null)
            {
                handler(flags, previous, register.GetNodeStatusTable());
            }
            EventMediatorFacade.Publish(new NodeStatusRequestEventArgs());
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Master node changes

        private void HandleMasterNodeChanging(string masterNode, string previousMasterNode)
        {
            Action<string, string> handler = BeforeMasterNodeChanged;
            if (_enabled && handler != null)
            {
                handler(masterNode, previousMasterNode);
            }
        }

        private void HandleMasterNodeSet(string masterNode, string previousMasterNode)
        {
            Action<string, string> handler = AfterMasterNodeSet;
            if (_enabled && handler != null)
            {
                handler(masterNode, previousMasterNode);
            }
        }

        #endregion
    }
}
