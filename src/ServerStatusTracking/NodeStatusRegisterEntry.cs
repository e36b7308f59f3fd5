using System;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// The status a node published last.
    /// </summary>
    public class NodeStatusRegisterEntry
    {
        public NodeStatusRegisterEntry(DateTime timeStamp, bool readyToActAsMaster)
        {
            TimeStamp = timeStamp;
            ReadyToActAsMaster = readyToActAsMaster;
        }

        public DateTime TimeStamp { get; private set; }

        public bool ReadyToActAsMaster { get; private set; }

        /// <summary>
        /// True while the status is recent: published within three notification periods.
        /// </summary>
        public bool IsValid
        {
            get { return DateTime.Now - TimeStamp < TimeSpan.FromMilliseconds(3 * AppSettingsHelper.NodeStatusNotificationPeriod); }
        }
    }
}
