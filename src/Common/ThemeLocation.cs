namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The names must match the keys of Location entries in the themes file.
    /// </summary>
    public enum ThemeLocation
    {
        AlarmsVisualNotificationLocation,
        MaxMinButtonLocation,
        RightMenu,
        AlarmIconsLocation,
        AppDisplayArea
    }
}
