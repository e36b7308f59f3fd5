using System;
using System.Collections;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.ServerStatusTracking;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// A node's status, published periodically by each node's NodeStatusNotifier.
    /// </summary>
    public class NodeStatusNotificationEventArgs : PublishableEventArgs
    {
        public NodeStatusNotificationEventArgs(DateTime timeStamp, string machineName, string masterNode, bool readyToActAsMaster, string softwareVersion, MasterStatusFlags masterStatusFlags, DateTime timeLastCallToMasterFailed, bool simulateMode, DateTime lastLocalDataUpdate, DateTime lastGlobalDataUpdate, IDictionary schemaVersions)
            : base(timeStamp, machineName, masterNode, readyToActAsMaster, softwareVersion, masterStatusFlags, timeLastCallToMasterFailed, simulateMode, lastLocalDataUpdate, lastGlobalDataUpdate, schemaVersions)
        {
        }
    }
}
