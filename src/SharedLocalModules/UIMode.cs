using System;

namespace Torrimex.Navsuite.SharedLocalModules
{
    public enum UIMode
    {
        Menu
    }
}
