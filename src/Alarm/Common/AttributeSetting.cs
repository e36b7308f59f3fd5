namespace Torrimex.Navsuite.Alarm.Common
{
    /// <summary>
    /// Whether an alarm attribute (visual notification, clearing after timeout, user settable) is on.
    /// </summary>
    public enum AttributeSetting
    {
        Enabled,
        Disabled
    }
}
