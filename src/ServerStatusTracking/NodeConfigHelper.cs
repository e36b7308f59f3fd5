using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    public class NodeConfigHelper
    {
        public static NodeConfigHelper Instance { get; } = new NodeConfigHelper();
        public string MasterNode { get; set; }
        public bool IsMaster { get; set; }
        public bool SimulateMode { get; set; }
    }
}
