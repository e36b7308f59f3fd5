namespace Torrimex.Navsuite.SharedUI
{
    /// <summary>
    /// The colour palette the panes draw with (Dim, Normal or Bright).
    /// </summary>
    public static class Palette
    {
        public static PaletteEnum Current { get; private set; }

        public static void Select(PaletteEnum palette)
        {
            Current = palette;
        }
    }
}
