namespace Torrimex.Navsuite.Alarm.Common
{
    public enum Audible
    {

    }
}
