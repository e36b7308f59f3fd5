using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// A small borderless window with a title and a progress bar.
    /// </summary>
    public class ProgressBarForm : Form
    {
        public Label lblTitle;
        public ProgressBar progressBar;

        public ProgressBarForm()
        {
            lblTitle = new Label { Location = new Point(10, 10), Size = new Size(280, 25), TextAlign = ContentAlignment.MiddleCenter };
            progressBar = new ProgressBar { Location = new Point(10, 45), Size = new Size(280, 20) };
            ClientSize = new Size(300, 75);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Controls.Add(lblTitle);
            Controls.Add(progressBar);
        }

        /// <summary>
        /// Openbox puts a new window that is not given the focus beneath the focused one (under
        /// Mono the main window), so the form brings itself to the front when first shown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            BringToFront();
        }
    }
}
