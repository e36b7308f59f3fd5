using System;

namespace Torrimex.Navsuite.SharedUI
{
    public enum PaletteEnum
    {
        Dim,
        Normal,
        Bright
    }
}
