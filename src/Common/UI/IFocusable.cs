namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// A control that a FocusManager moves the focus to.
    /// </summary>
    public interface IFocusable
    {
    }
}
