using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// The master status this node recorded last.
    /// </summary>
    public class MasterStatusChangedEventArgs : EventArgs
    {
        public MasterStatusChangedEventArgs(MasterStatusFlags masterStatusFlags)
        {
            MasterStatusFlags = masterStatusFlags;
        }

        public MasterStatusFlags MasterStatusFlags { get; private set; }
    }
}
