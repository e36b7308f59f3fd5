namespace Torrimex.Navsuite.SharedUI
{
    public enum PaletteEnum
    {
        Normal,
        Dim,
        Bright
    }
}
