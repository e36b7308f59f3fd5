using System;
using System.Collections;
using System.Collections.Generic;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.ServerStatusTracking;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    public class NodeStatusNotificationEventArgs : PublishableEventArgs
    {
        public NodeStatusNotificationEventArgs(DateTime timeStamp, string machineName, string masterNode, bool readyToActAsMaster, string softwareVersion, MasterStatusFlags masterStatusFlags, DateTime timeLastCallToMasterFailed, bool simulateMode, DateTime lastLocalDataUpdate, DateTime lastGlobalDataUpdate, IDictionary schemaVersions)
        {
        }
    }
}
