using System;

namespace Torrimex.Navsuite.SharedUI
{
    public enum ApplicationMenu
    {
        StartPane,
        Alarms
    }
}
