using System;

namespace Torrimex.Navsuite.Common
{
    public enum WM_POWERBROADCAST_EVENTS
    {
        PBT_APMSUSPEND,
        PBT_APMSTANDBY,
        PBT_APMRESUMECRITICAL,
        PBT_APMRESUMESUSPEND,
        PBT_APMRESUMESTANDBY,
        PBT_APMRESUMEAUTOMATIC
    }
}
