using System;

namespace Torrimex.Navsuite.SharedUI
{
    public static class Palette
    {
        public static void Select(PaletteEnum palette)
        {
            throw new NotImplementedException();
        }
    }
}
