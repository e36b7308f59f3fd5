using System.Drawing;
using System.Windows.Forms;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.Applications.Dialog
{
    /// <summary>
    /// Asks whether to restart Navsuite; the main window restarts on tick and closes this on
    /// cross.
    /// </summary>
    public class QuickRestartForm : Form
    {
        public QuickRestartForm()
        {
            Name = "QuickRestartForm";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(300, 80);
            Text = LT.Get("Restart");
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = LT.Get("Restart Navsuite?") + "\n" + LT.Get("Tick: restart, Cross: cancel")
            });
        }
    }
}
