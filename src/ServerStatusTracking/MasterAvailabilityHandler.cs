using System;
using System.Collections;
using System.Collections.Generic;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    public class MasterAvailabilityHandler
    {
        public static MasterAvailabilityHandler Instance { get; } = new MasterAvailabilityHandler();
        public event EventHandler MasterAvailable;
        public event EventHandler MasterStartingLocally;
        public event EventHandler MasterUnavailable;
        public event Action<string, string> BeforeMasterNodeChanged;
        public event Action<string, string> AfterMasterNodeSet;
        public event Action<MasterStatusFlags, MasterStatusFlags, IDictionary> AfterMasterStatusChanged;
        public bool Enabled { get; set; }
        public void Shutdown()
        {
            throw new NotImplementedException();
        }
    }
}
