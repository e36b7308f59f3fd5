using System;
using System.Collections;
using System.Collections.Generic;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// Keeps the status each node publishes (NodeStatusNotificationEventArgs), by machine name,
    /// and this node's own master-related state.
    /// </summary>
    public class NodeStatusRegister
    {
        #region Fields

        private static readonly NodeStatusRegister _instance = new NodeStatusRegister();

        private readonly Dictionary<string, NodeStatusRegisterEntry> _entries =
            new Dictionary<string, NodeStatusRegisterEntry>(StringComparer.OrdinalIgnoreCase);

        #endregion

        private NodeStatusRegister()
        {
            TimeLastCallToMasterFailed = DateTime.MinValue;
            EventMediatorFacade.Subscribe(this);
        }

        #region Properties

        public static NodeStatusRegister Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The master status recorded last by the MasterAvailabilityHandler, or null.
        /// </summary>
        public MasterStatusChangedEventArgs LastMasterStatusChangedEventArgs { get; internal set; }

        public bool ReadyToActAsMaster { get; set; }

        public DateTime TimeLastCallToMasterFailed { get; internal set; }

        /// <summary>
        /// True while this node's own status comes through (its entry is valid).
        /// </summary>
        public bool Online
        {
            get
            {
                NodeStatusRegisterEntry entry = GetEntry(Environment.MachineName);
                return entry != null && entry.IsValid;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// A copy of the register: NodeStatusRegisterEntry values keyed by machine name.
        /// </summary>
        public IDictionary GetNodeStatusTable()
        {
            lock (_entries)
            {
                return new Hashtable(_entries, StringComparer.OrdinalIgnoreCase);
            }
        }

        public void ShutDown()
        {
            EventMediatorFacade.Unsubscribe(this);
            lock (_entries)
            {
                _entries.Clear();
            }
        }

        #endregion

        #region Private methods

        internal NodeStatusRegisterEntry GetEntry(string machineName)
        {
            lock (_entries)
            {
                NodeStatusRegisterEntry entry;
                return _entries.TryGetValue(machineName, out entry) ? entry : null;
            }
        }

        [EventHandler(typeof(NodeStatusNotificationEventArgs))]
        private void HandleNodeStatusNotification(DateTime timeStamp, string machineName, string masterNode, bool readyToActAsMaster,
            string softwareVersion, MasterStatusFlags masterStatusFlags, DateTime timeLastCallToMasterFailed, bool simulateMode,
            DateTime lastLocalDataUpdate, DateTime lastGlobalDataUpdate, IDictionary schemaVersions)
        {
            lock (_entries)
            {
                _entries[machineName] = new NodeStatusRegisterEntry(timeStamp, readyToActAsMaster);
            }
        }

        #endregion
    }
}
