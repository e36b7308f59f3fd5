using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// A dialog opened over a pane: a title, a text and an OK button.
    /// </summary>
    public class PaneDialog : Form
    {
        private readonly TextBox _text;
        private readonly Button _ok;

        /// <summary>
        /// The theme must define both RightMenuTextArea colour keys. A missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public PaneDialog(string title, string text, bool editable, Theme theme)
        {
            Text = title;
            Name = title;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 300);
            _text = new TextBox { Multiline = true, ReadOnly = !editable, ScrollBars = ScrollBars.Vertical, Text = text, Bounds = new Rectangle(5, 5, 390, 250) };
            // DialogResult closes the dialog when it is shown modally, and the Click handler also
            // closes it when shown modelessly.
            _ok = new Button { Text = "OK", Bounds = new Rectangle(160, 262, 80, 30), DialogResult = DialogResult.OK };
            _ok.Click += (sender, e) => Close();
            BackColor = theme.GetColor("RightMenuTextAreaBackColor");
            ForeColor = theme.GetColor("RightMenuTextAreaForeColor");
            Controls.Add(_text);
            Controls.Add(_ok);
            // Enter presses OK, unless the text box keeps the key.
            AcceptButton = _ok;
        }

        /// <summary>
        /// Moves the focus between the text and the OK button.
        /// </summary>
        public void ToggleFocus()
        {
            // This alternates between the two controls whichever one held the focus before.
            if (_ok.Focused)
            {
                _text.Focus();
            }
            else
            {
                _ok.Focus();
            }
        }

        public override string ToString()
        {
            return "PaneDialog " + Text;
        }
    }
}
