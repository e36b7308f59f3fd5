namespace Torrimex.Navsuite.Alarm.Common
{
    /// <summary>
    /// How serious an alarm is.
    /// </summary>
    public enum AlarmLevel
    {
        Warning,
        Alarm
    }
}
