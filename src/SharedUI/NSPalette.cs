using System;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.SharedUI
{
    /// <summary>
    /// Sets the palette up from the theme in use.
    /// </summary>
    public static class NSPalette
    {
        public static void SetUp()
        {
            PaletteEnum palette;
            if (Enum.TryParse(ThemeController.Instance.CurrentTheme.Name, out palette))
            {
                Palette.Select(palette);
            }
        }
    }
}
