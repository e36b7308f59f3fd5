namespace Torrimex.Navsuite.Alarm.Common
{
    public enum AttributeSetting
    {
        Enabled
    }
}
