namespace Torrimex.Navsuite.Applications.Dialog.SetUp
{
    /// <summary>
    /// The window shown while a backup of the data is being restored; nothing in this program
    /// opens it.
    /// </summary>
    public static class RestoreBackupForm
    {
        /// <summary>
        /// Closes the window if it is open.
        /// </summary>
        public static void CloseRestoreBackupForm()
        {
        }
    }
}
