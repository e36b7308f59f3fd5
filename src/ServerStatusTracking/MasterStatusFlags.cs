using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    public enum MasterStatusFlags
    {

    }
}
