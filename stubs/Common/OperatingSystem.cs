// Stand-ins for operating-system actions that would act on this machine (restart, standby,
// hibernate, power off, BIOS name, system volume): each logs what was asked and changes nothing.
using System.Diagnostics;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.Common
{
    public static class ShutdownHelper
    {
        public static void Restart()
        {
            Log("Restart");
        }

        public static void Standby()
        {
            Log("Standby");
        }

        public static void Hibernate()
        {
            Log("Hibernate");
        }

        public static void Shutdown()
        {
            Log("Shutdown");
        }

        private static void Log(string action)
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Stand-in: operating system asked to " + action);
        }
    }

    public static class SystemName
    {
        /// <summary>
        /// Logs the name asked for; the machine's name stays, so false is returned.
        /// </summary>
        public static bool SetBIOSNAME(string machineName)
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Stand-in: machine name asked to become " + machineName);
            return false;
        }
    }

    public static class SystemAudio
    {
        private static float _volumePercent = 50;

        /// <summary>
        /// The system volume asked for, 0 to 100; it is recorded and logged only.
        /// </summary>
        public static float VolumePercent
        {
            get { return _volumePercent; }
            set
            {
                _volumePercent = value;
                TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Stand-in: system volume set to " + value);
            }
        }
    }
}
