using System;

namespace Torrimex.Navsuite.Applications.Common
{
    public enum AppUnavailableReason
    {
        NONE
    }
}
