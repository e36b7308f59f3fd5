namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The power events of WM_POWERBROADCAST (Win32 PBT_* codes).
    /// </summary>
    public enum WM_POWERBROADCAST_EVENTS
    {
        PBT_APMSUSPEND = 0x0004,
        PBT_APMSTANDBY = 0x0005,
        PBT_APMRESUMECRITICAL = 0x0006,
        PBT_APMRESUMESUSPEND = 0x0007,
        PBT_APMRESUMESTANDBY = 0x0008,
        PBT_APMRESUMEAUTOMATIC = 0x0012
    }
}
