using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    public class NodeStatusRegisterEntry
    {
        public bool IsValid { get; set; }
    }
}
