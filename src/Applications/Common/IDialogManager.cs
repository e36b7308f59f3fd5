namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// Opens and closes the dialogs of a pane.
    /// </summary>
    public interface IDialogManager
    {
    }
}
