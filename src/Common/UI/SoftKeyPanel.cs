using System.Collections.Generic;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// One panel of a soft-key menu: its buttons, shown together.
    /// </summary>
    public class SoftKeyPanel : Panel
    {
        private readonly List<MultiButton> _buttons = new List<MultiButton>();

        public SoftKeyPanel(string name, bool showAlways)
        {
            Name = name;
            ShowAlways = showAlways;
        }

        /// <summary>
        /// Whether the menu stays shown with this panel even in pane mode.
        /// </summary>
        public bool ShowAlways { get; private set; }

        public IList<MultiButton> Buttons
        {
            get { return _buttons; }
        }

        public void AddButton(MultiButton button)
        {
            _buttons.Add(button);
            Controls.Add(button);
        }

        /// <summary>
        /// Gives the focus to the first button that is not disabled.
        /// </summary>
        public void SetFocus()
        {
            MultiButton button = _buttons.Find(b => b.State != ButtonState.Disabled && b.Visible);
            if (button != null)
            {
                button.Focus();
            }
        }
    }
}
