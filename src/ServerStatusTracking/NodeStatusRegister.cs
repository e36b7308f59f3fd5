using System;
using System.Collections;
using System.Collections.Generic;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    public class NodeStatusRegister
    {
        public static NodeStatusRegister Instance { get; } = new NodeStatusRegister();
        public MasterStatusChangedEventArgs LastMasterStatusChangedEventArgs { get; set; }
        public bool ReadyToActAsMaster { get; set; }
        public DateTime TimeLastCallToMasterFailed { get; set; }
        public bool Online { get; set; }
        public IDictionary GetNodeStatusTable()
        {
            throw new NotImplementedException();
        }
        public void ShutDown()
        {
            throw new NotImplementedException();
        }
    }
}
