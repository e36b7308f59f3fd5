using System.Collections.Generic;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// A menu of soft keys: panels of MultiButtons of which one is shown, and optionally a
    /// sub-panel (a NavSlider) over it.
    /// </summary>
    public class SoftKeyMenu : Control
    {
        #region Fields

        private readonly List<SoftKeyPanel> _panels = new List<SoftKeyPanel>();
        private SoftKeyPanel _currentPanel;
        private NavSlider _subpanel;
        private Theme _theme;

        #endregion

        #region Panels and buttons

        /// <summary>
        /// Adds a panel filling the menu; the first panel added is the current one.
        /// </summary>
        public void AddPanel(SoftKeyPanel panel)
        {
            panel.Dock = DockStyle.Fill;
            panel.Visible = _panels.Count == 0;
            _panels.Add(panel);
            Controls.Add(panel);
            if (_currentPanel == null)
            {
                _currentPanel = panel;
            }
        }

        /// <summary>
        /// Every button of every panel.
        /// </summary>
        public IEnumerable<MultiButton> Buttons
        {
            get
            {
                foreach (SoftKeyPanel panel in _panels)
                {
                    foreach (MultiButton button in panel.Buttons)
                    {
                        yield return button;
                    }
                }
            }
        }

        /// <summary>
        /// The button of the name in any panel, or null.
        /// </summary>
        public MultiButton GetButton(string name)
        {
            foreach (MultiButton button in Buttons)
            {
                if (button.Name == name)
                {
                    return button;
                }
            }
            return null;
        }

        public SoftKeyPanel CurrentPanel
        {
            get { return _currentPanel; }
        }

        /// <summary>
        /// Shows the panel of the name (the menu keeps its current panel when it has none).
        /// </summary>
        public void SetCurrentPanel(string name)
        {
            SoftKeyPanel panel = _panels.Find(p => p.Name == name);
            if (panel == null)
            {
                return;
            }
            foreach (SoftKeyPanel other in _panels)
            {
                other.Visible = other == panel;
            }
            _currentPanel = panel;
        }

        #endregion

        #region Sub-panel

        public bool HasSubpanel
        {
            get { return _subpanel != null; }
        }

        public void ShowSubpanel(NavSlider subpanel)
        {
            RemoveSubpanel();
            _subpanel = subpanel;
            subpanel.Dock = DockStyle.Fill;
            Controls.Add(subpanel);
            subpanel.BringToFront();
            subpanel.Focus();
        }

        /// <summary>
        /// Tick on the menu: the shown sub-panel accepts its value. False when none is shown.
        /// </summary>
        public bool AcceptSubpanel()
        {
            if (_subpanel == null)
            {
                return false;
            }
            _subpanel.Accept();
            return true;
        }

        /// <summary>
        /// Cross on the menu: the shown sub-panel cancels. False when none is shown.
        /// </summary>
        public bool CancelSubpanel()
        {
            if (_subpanel == null)
            {
                return false;
            }
            _subpanel.Cancel();
            return true;
        }

        public void RemoveSubpanel()
        {
            if (_subpanel != null)
            {
                Controls.Remove(_subpanel);
                _subpanel.Dispose();
                _subpanel = null;
            }
        }

        #endregion

        #region Theme

        public Theme CurrentTheme
        {
            set
            {
                _theme = value;
                BackColor = value.GetColor("PaneInactiveBorderColor");
                foreach (MultiButton button in Buttons)
                {
                    button.CurrentTheme = value;
                }
            }
        }

        public string KeyDefaultButtonNormalBackgroundImage
        {
            set { SetButtonKeys(button => button.KeyNormalBackgroundImage = value); }
        }

        public string KeyDefaultButtonMouseDownBackgroundImage
        {
            set { SetButtonKeys(button => button.KeyMouseDownBackgroundImage = value); }
        }

        public string KeyDefaultButtonInactiveBackgroundImage
        {
            set { SetButtonKeys(button => button.KeyInactiveBackgroundImage = value); }
        }

        public string KeyDefaultButtonMouseHoverBackgroundImage
        {
            set { SetButtonKeys(button => button.KeyMouseHoverBackgroundImage = value); }
        }

        private void SetButtonKeys(System.Action<MultiButton> set)
        {
            foreach (MultiButton button in Buttons)
            {
                set(button);
                if (_theme != null)
                {
                    button.CurrentTheme = _theme;
                }
            }
        }

        #endregion
    }
}
