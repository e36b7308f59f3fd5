namespace Torrimex.Navsuite.UICanvas
{
    public enum CursorFeature
    {
        MouseMoveCursor,
        MouseButtonPress
    }
}
