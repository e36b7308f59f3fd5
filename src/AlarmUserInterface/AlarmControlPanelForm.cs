using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.AlarmUserInterface
{
    public class AlarmControlPanelForm : Form
    {
        public void HandleTickKey()
        {
            throw new NotImplementedException();
        }
        public void HandleCrossKey()
        {
            throw new NotImplementedException();
        }
        public bool HasAlarms { get; set; }
    }
}
