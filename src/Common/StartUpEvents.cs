namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Flags of the startup's progress: whether it waits for a keypad, and whether it is complete.
    /// </summary>
    public class StartUpEvents
    {
        private static readonly StartUpEvents _instance = new StartUpEvents();

        public static StartUpEvents Instance
        {
            get { return _instance; }
        }

        public bool StartupComplete { get; set; }

        public bool WaitingForKeypad { get; set; }
    }
}
