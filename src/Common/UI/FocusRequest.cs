namespace Torrimex.Navsuite.Common.UI
{
    public enum FocusRequest
    {
        GotFocus,
        MoveDown,
        MoveUp,
        FrontFocus
    }
}
