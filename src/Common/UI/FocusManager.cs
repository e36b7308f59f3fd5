using System.Collections.Generic;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// Moves the focus between the focusable controls of a pane or form, as its policy says, and
    /// gives key presses to the control with the focus.
    /// </summary>
    public class FocusManager
    {
        private static readonly List<Control> _globalControls = new List<Control>();

        private readonly List<Control> _controls = new List<Control>();
        private FocusPolicy1DVertical _policy = new FocusPolicy1DVertical();
        private bool _wrap;
        private int _current = -1;

        /// <summary>
        /// Controls of the main window that every focus manager can take key presses for.
        /// </summary>
        public static void SetGlobalControls(params Control[] controls)
        {
            _globalControls.Clear();
            _globalControls.AddRange(controls);
        }

        public void SetPolicy(FocusPolicy1DVertical policy)
        {
            _policy = policy;
        }

        public void SetFocusableControls(bool wrap, params object[] controls)
        {
            _wrap = wrap;
            _controls.Clear();
            foreach (object control in controls)
            {
                _controls.Add((Control)control);
            }
            _current = _controls.Count > 0 ? 0 : -1;
        }

        public void SetFocus(Control control)
        {
            _current = _controls.IndexOf(control);
            control.Focus();
        }

        /// <summary>
        /// The focusable control with the focus, or null.
        /// </summary>
        public IFocusable GetFocus()
        {
            return _current >= 0 ? _controls[_current] as IFocusable : null;
        }

        /// <summary>
        /// Moves the focus as asked; null when it cannot move.
        /// </summary>
        public IFocusable GoFocus(FocusRequest request)
        {
            if (_controls.Count == 0)
            {
                return null;
            }
            int next = _policy.Next(_current, _controls.Count, request, _wrap);
            if (next < 0)
            {
                return null;
            }
            SetFocus(_controls[next]);
            return GetFocus();
        }

        /// <summary>
        /// Enter presses the focused button (or a focused global one). True when handled.
        /// </summary>
        public bool HandleKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar != '\r')
            {
                return false;
            }
            MultiButton button = GetFocus() as MultiButton;
            if (button == null)
            {
                button = _globalControls.Find(control => control.Focused) as MultiButton;
            }
            if (button == null)
            {
                return false;
            }
            button.ActivateButton();
            e.Handled = true;
            return true;
        }
    }
}
