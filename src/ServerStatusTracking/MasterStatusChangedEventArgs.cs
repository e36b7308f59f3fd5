using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    public class MasterStatusChangedEventArgs
    {
        public MasterStatusFlags MasterStatusFlags { get; set; }
    }
}
