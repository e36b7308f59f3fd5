namespace Torrimex.Navsuite.Alarm.Common
{
    /// <summary>
    /// Whether an alarm is raised (On) or cleared (Off).
    /// </summary>
    public enum State
    {
        On,
        Off
    }
}
