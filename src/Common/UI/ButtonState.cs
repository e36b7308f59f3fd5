namespace Torrimex.Navsuite.Common.UI
{
    public enum ButtonState
    {
        Normal,
        Disabled,
        Active
    }
}
