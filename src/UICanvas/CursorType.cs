namespace Torrimex.Navsuite.UICanvas
{
    public enum CursorType
    {
        CrossHair,
        ArrowRight,
        AlarmWarning,
        View,
        Pan,
        Bump
    }
}
