using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Applications.Dialog.SetUp
{
    /// <summary>
    /// The window shown while a backup of the data is being restored.
    /// </summary>
    public static class RestoreBackupForm
    {
        private static Form _form;

        public static void ShowRestoreBackupForm(string message)
        {
            CloseRestoreBackupForm();
            _form = new Form { Name = "RestoreBackupForm", FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false, ClientSize = new Size(300, 80) };
            _form.Controls.Add(new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = message });
            _form.Show();
        }

        /// <summary>
        /// Closes the window if it is open.
        /// </summary>
        public static void CloseRestoreBackupForm()
        {
            if (_form != null)
            {
                _form.Close();
                _form.Dispose();
                _form = null;
            }
        }
    }
}
