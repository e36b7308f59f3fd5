using System;

namespace Torrimex.Navsuite.Common
{
    public class StartUpEvents
    {
        public static StartUpEvents Instance { get; } = new StartUpEvents();
        public bool StartupComplete { get; set; }
        public bool WaitingForKeypad { get; set; }
    }
}
