using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Applications.Dialog
{
    public class QuickRestartForm : Form
    {
        public QuickRestartForm()
        {
        }
    }
}
