using System;
using System.Reflection;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Sends window messages straight to a control's window procedure.
    /// </summary>
    public static class WindowMessage
    {
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;

        private static readonly MethodInfo _wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// A left click (button down then up) at the point, in the control's coordinates.
        /// </summary>
        public static void SendLButton(Control control, int x, int y)
        {
            IntPtr point = new IntPtr((y << 16) | (x & 0xFFFF));
            foreach (int msg in new[] { WM_LBUTTONDOWN, WM_LBUTTONUP })
            {
                Message message = Message.Create(control.Handle, msg, msg == WM_LBUTTONDOWN ? new IntPtr(1) : IntPtr.Zero, point);
                _wndProc.Invoke(control, new object[] { message });
            }
        }
    }
}
