using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// A box showing one of a list of values; a typed character selects the next value starting
    /// with it.
    /// </summary>
    public class NavEnumBox : Control, IFocusable
    {
        private readonly List<string> _values = new List<string>();
        private int _index;

        public NavEnumBox(params string[] values)
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            _values.AddRange(values);
        }

        /// <summary>
        /// The value shown. Setting a value of the list selects it; any other text selects the
        /// next value, after the current one, that starts with it.
        /// </summary>
        public string SelectedValue
        {
            get { return _values.Count > 0 ? _values[_index] : string.Empty; }
            set
            {
                int exact = _values.IndexOf(value);
                if (exact >= 0)
                {
                    _index = exact;
                }
                else
                {
                    for (int step = 1; step <= _values.Count; step++)
                    {
                        int candidate = (_index + step) % _values.Count;
                        if (_values[candidate].StartsWith(value))
                        {
                            _index = candidate;
                            break;
                        }
                    }
                }
                Invalidate();
            }
        }

        /// <summary>
        /// GotFocus takes the focus; MoveDown shows the next value.
        /// </summary>
        public void HandleFocusRequest(FocusRequest request)
        {
            if (request == FocusRequest.MoveDown && _values.Count > 0)
            {
                _index = (_index + 1) % _values.Count;
                Invalidate();
            }
            else
            {
                Focus();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Focused ? SystemColors.Highlight : BackColor);
            TextRenderer.DrawText(e.Graphics, SelectedValue, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
