using System;
using System.Diagnostics;

namespace Torrimex.Navsuite.Common
{
    public class AppRestarter
    {
        public static AppRestarter Instance { get; } = new AppRestarter();
        public event EventHandler RestartApplicationRequested;
        public void RequestApplicationRestart(bool useApplicationRestart)
        {
            throw new NotImplementedException();
        }
        public Process AppMonitorProcess { get; set; }
    }
}
