namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The names must match the keys of Size entries in the themes file.
    /// </summary>
    public enum ThemeSize
    {
        Alternate,
        TopSoftKeyMenuWindowUsableSize,
        MaxMinButtonSize,
        AlarmIconBackgroundSize,
        TopBackgroundBevelSize,
        RightMenuOccupancy,
        AppDisplayArea
    }
}
