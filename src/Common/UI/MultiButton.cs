using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// A soft-key button drawn from its theme images, colours and fonts. A click, Enter while it
    /// has the focus, or ActivateButton raises StateChanged unless it is disabled. A button with
    /// values (children) steps to its next value first, and then carries that value's
    /// DomainData.
    /// </summary>
    public class MultiButton : Control, IFocusable
    {
        #region Fields

        private readonly List<KeyValuePair<string, string>> _children = new List<KeyValuePair<string, string>>();
        private int _childIndex;
        private string _domainData = string.Empty;
        private ButtonState _state = ButtonState.Normal;
        private Theme _theme;
        private Image _normalImage;
        private Image _mouseDownImage;
        private Image _hoverImage;
        private Image _additionalImage;
        private Color _textEnabledColor = Color.White;
        private Color _textDisabledColor = Color.Gray;
        private Font _overrideFont;
        private Font _valueFont;
        private bool _mouseDown;
        private bool _mouseOver;

        #endregion

        public MultiButton()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public MultiButton(string text)
            : this()
        {
            Text = text;
        }

        public event MultiChangedEventHandler StateChanged;

        #region Properties

        /// <summary>
        /// The data the button carries: its current value's when it has values.
        /// </summary>
        public string DomainData
        {
            get { return _children.Count > 0 ? _children[_childIndex].Value : _domainData; }
            set { _domainData = value; }
        }

        public ButtonState State
        {
            get { return _state; }
            set
            {
                _state = value;
                Invalidate();
            }
        }

        public bool IsDirectOK { get; set; }

        public bool IsReturn { get; set; }

        public int CurrentSelectedChildIndex
        {
            get { return _childIndex; }
            set
            {
                _childIndex = value;
                Invalidate();
            }
        }

        public string KeyNormalBackgroundImage { get; set; }
        public string KeyMouseDownBackgroundImage { get; set; }
        public string KeyMouseHoverBackgroundImage { get; set; }
        public string KeyInactiveBackgroundImage { get; set; }
        public string KeyTextColorEnabled { get; set; }
        public string KeyTextColorDisabled { get; set; }
        public string KeyFontMain { get; set; }
        public string KeyFontValue { get; set; }

        /// <summary>
        /// Setting the theme takes the images, colours and fonts named by the Key properties.
        /// </summary>
        public Theme CurrentTheme
        {
            set
            {
                _theme = value;
                if (KeyNormalBackgroundImage != null) _normalImage = value.GetImage(KeyNormalBackgroundImage);
                if (KeyMouseDownBackgroundImage != null) _mouseDownImage = value.GetImage(KeyMouseDownBackgroundImage);
                if (KeyMouseHoverBackgroundImage != null) _hoverImage = value.GetImage(KeyMouseHoverBackgroundImage);
                if (KeyTextColorEnabled != null) _textEnabledColor = value.GetColor(KeyTextColorEnabled);
                if (KeyTextColorDisabled != null) _textDisabledColor = value.GetColor(KeyTextColorDisabled);
                if (KeyFontMain != null) Font = value.GetFont(KeyFontMain);
                if (KeyFontValue != null) _valueFont = value.GetFont(KeyFontValue);
                Invalidate();
            }
        }

        public Image AdditionalImage { set { _additionalImage = value; Invalidate(); } }
        public Image NormalBackgroundImage { set { _normalImage = value; Invalidate(); } }
        public Image MouseDownBackgroundImage { set { _mouseDownImage = value; Invalidate(); } }
        public Image MouseHoverBackgroundImage { set { _hoverImage = value; Invalidate(); } }
        public Color ButtonTextEnabledColor { set { _textEnabledColor = value; Invalidate(); } }
        public Color ButtonTextDisabledColor { set { _textDisabledColor = value; Invalidate(); } }
        public Font ButtonTextOverrideFont { set { _overrideFont = value; Invalidate(); } }

        /// <summary>
        /// The image drawn while the button is disabled (when the theme names one).
        /// </summary>
        internal Image InactiveImage
        {
            get { return KeyInactiveBackgroundImage != null && _theme != null ? _theme.GetImage(KeyInactiveBackgroundImage) : null; }
        }

        #endregion

        #region Values and pressing

        /// <summary>
        /// Adds a value: the text shown under the button's text and the DomainData it carries.
        /// </summary>
        public void AddChild(string text, string domainData)
        {
            _children.Add(new KeyValuePair<string, string>(text, domainData));
        }

        /// <summary>
        /// Selects the value whose DomainData is the one given.
        /// </summary>
        public void SetValue(string value)
        {
            int index = _children.FindIndex(child => child.Value == value);
            if (index >= 0)
            {
                CurrentSelectedChildIndex = index;
            }
        }

        /// <summary>
        /// Presses the button as a click would.
        /// </summary>
        public void ActivateButton()
        {
            if (_state == ButtonState.Disabled)
            {
                return;
            }
            if (_children.Count > 0)
            {
                CurrentSelectedChildIndex = (_childIndex + 1) % _children.Count;
            }
            MultiChangedEventHandler handler = StateChanged;
            if (handler != null)
            {
                handler(this, new MultiChangedEventArgs(this));
            }
        }

        #endregion

        #region Control overrides

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ActivateButton();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Enter || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                ActivateButton();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _mouseDown = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _mouseDown = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _mouseOver = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _mouseOver = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Image background = _normalImage;
            if (_state == ButtonState.Disabled)
            {
                background = InactiveImage ?? _normalImage;
            }
            else if (_mouseDown || _state == ButtonState.Active)
            {
                background = _mouseDownImage ?? _normalImage;
            }
            else if (_mouseOver || Focused)
            {
                background = _hoverImage ?? _normalImage;
            }
            if (background != null)
            {
                e.Graphics.DrawImage(background, ClientRectangle);
            }

            Rectangle textArea = ClientRectangle;
            if (_additionalImage != null)
            {
                int side = Math.Min(Height - 4, _additionalImage.Width);
                e.Graphics.DrawImage(_additionalImage, 2, (Height - side) / 2, side, side);
                textArea = new Rectangle(side + 4, 0, Width - side - 4, Height);
            }

            Color color = _state == ButtonState.Disabled ? _textDisabledColor : _textEnabledColor;
            Font font = _overrideFont ?? Font;
            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
            if (_children.Count > 0)
            {
                Rectangle top = new Rectangle(textArea.X, textArea.Y, textArea.Width, textArea.Height / 2);
                Rectangle bottom = new Rectangle(textArea.X, textArea.Y + top.Height, textArea.Width, textArea.Height - top.Height);
                TextRenderer.DrawText(e.Graphics, Text, font, top, color, flags);
                TextRenderer.DrawText(e.Graphics, _children[_childIndex].Key, _valueFont ?? font, bottom, color, flags);
            }
            else
            {
                TextRenderer.DrawText(e.Graphics, Text, font, textArea, color, flags);
            }
        }

        #endregion
    }
}
