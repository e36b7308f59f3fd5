using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    public class FocusManager
    {
        public FocusManager()
        {
        }
        public static void SetGlobalControls(params Control[] controls)
        {
            throw new NotImplementedException();
        }
        public void SetPolicy(FocusPolicy1DVertical policy)
        {
            throw new NotImplementedException();
        }
        public void SetFocusableControls(bool wrap, params object[] controls)
        {
            throw new NotImplementedException();
        }
        public void SetFocus(Control control)
        {
            throw new NotImplementedException();
        }
        public IFocusable GetFocus()
        {
            throw new NotImplementedException();
        }
        public IFocusable GoFocus(FocusRequest request)
        {
            throw new NotImplementedException();
        }
        public bool HandleKeyPress(KeyPressEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
