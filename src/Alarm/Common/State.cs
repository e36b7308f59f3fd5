namespace Torrimex.Navsuite.Alarm.Common
{
    public enum State
    {
        On
    }
}
