using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// What this node knows of the master: None when the master is not available.
    /// </summary>
    [Flags]
    public enum MasterStatusFlags
    {
        None = 0,
        MasterAvailable = 1,
        MasterIsLocal = 2
    }
}
