namespace Torrimex.Navsuite.Alarm.Common
{
    /// <summary>
    /// How an alarm sounds.
    /// </summary>
    public enum Audible
    {
        Silent,
        Single,
        Continuous
    }
}
