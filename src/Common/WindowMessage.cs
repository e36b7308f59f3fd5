using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common
{
    public static class WindowMessage
    {
        public static void SendLButton(Control control, int x, int y)
        {
            throw new NotImplementedException();
        }
    }
}
