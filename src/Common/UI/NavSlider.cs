using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// A slider shown as a sub-panel of a soft-key menu: Left/Right (or -/+) change the value by
    /// the small step (PageDown/PageUp by the large one) and raise ValueChangedSlide; Enter raises
    /// ValueChangedCloseSlider; Escape raises CancelClicked.
    /// </summary>
    public class NavSlider : Control
    {
        private readonly int _min;
        private readonly int _max;
        private readonly int _decimals;
        private readonly int _smallStep;
        private readonly int _largeStep;
        private readonly string _units;
        private float _value;

        public NavSlider(float value, int min, int max, int decimals, int smallStep, int largeStep, int ticks, string units, Theme theme, bool flag)
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            _value = value;
            _min = min;
            _max = max;
            _decimals = decimals;
            _smallStep = smallStep;
            _largeStep = largeStep;
            _units = units ?? string.Empty;
            BackColor = theme.GetColor("RightMenuTextAreaBackColor");
            ForeColor = theme.GetColor("RightMenuTextAreaForeColor");
            Font = theme.GetFont("BtnTextFontMainDefault");
        }

        public event EventHandler<ValueChangedEventArgs> ValueChangedCloseSlider;
        public event EventHandler<ValueChangedEventArgs> ValueChangedSlide;
        public event EventHandler CancelClicked;

        public string Title { get; set; }

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Subtract:
                    Slide(-_smallStep);
                    break;
                case Keys.Right:
                case Keys.Add:
                    Slide(_smallStep);
                    break;
                case Keys.PageDown:
                    Slide(-_largeStep);
                    break;
                case Keys.PageUp:
                    Slide(_largeStep);
                    break;
                case Keys.Enter:
                    Accept();
                    break;
                case Keys.Escape:
                    Cancel();
                    break;
            }
        }

        /// <summary>
        /// Accepts the value (Enter, or tick): raises ValueChangedCloseSlider.
        /// </summary>
        public void Accept()
        {
            Raise(ValueChangedCloseSlider);
        }

        /// <summary>
        /// Cancels (Escape, or cross): raises CancelClicked.
        /// </summary>
        public void Cancel()
        {
            if (CancelClicked != null)
            {
                CancelClicked(this, EventArgs.Empty);
            }
        }

        private void Slide(int step)
        {
            _value = Math.Max(_min, Math.Min(_max, _value + step));
            Invalidate();
            Raise(ValueChangedSlide);
        }

        private void Raise(EventHandler<ValueChangedEventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, new ValueChangedEventArgs(_value));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            int barWidth = _max > _min ? (int)((Width - 10) * (_value - _min) / (_max - _min)) : 0;
            using (Brush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.FillRectangle(brush, 5, Height - 20, barWidth, 10);
            }
            string text = Title + "\n" + _value.ToString("F" + _decimals) + " " + _units;
            TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(0, 0, Width, Height - 25), ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
