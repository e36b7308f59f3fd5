using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    public class ProgressBarForm : Form
    {
        public Label lblTitle;
        public ProgressBar progressBar;
    }
}
