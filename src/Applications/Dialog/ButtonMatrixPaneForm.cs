using System.Collections.Generic;
using System.Drawing;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.SharedUI;

namespace Torrimex.Navsuite.Applications.Dialog
{
    /// <summary>
    /// A dialog pane: a matrix of buttons in the pane, and its side menu. A press of any of its
    /// buttons is handled by the pane (OnButtonStateChanged) and then raised to the handlers
    /// added with AddButtonStateChangedEventHandler.
    /// </summary>
    public class ButtonMatrixPaneForm : PaneBaseControl
    {
        #region Fields

        private const int Columns = 3;
        private static readonly Size ButtonSize = new Size(200, 60);

        private readonly List<MultiButton> _matrix = new List<MultiButton>();
        private MultiChangedEventHandler _stateChanged;

        #endregion

        public ButtonMatrixPaneForm(string subType, ApplicationMenu sideMenu)
            : base(ApplicationType.Dialog, subType, string.Empty)
        {
            Controller = new ControllerBase(this, sideMenu);
        }

        #region Handlers

        public void AddButtonStateChangedEventHandler(MultiChangedEventHandler handler)
        {
            _stateChanged += handler;
        }

        public void RemoveButtonStateChangedEventHandler(MultiChangedEventHandler handler)
        {
            _stateChanged -= handler;
        }

        /// <summary>
        /// The pane's own handling of a press, before the handlers hear it.
        /// </summary>
        protected virtual void OnButtonStateChanged(MultiButton button)
        {
        }

        private void Button_StateChanged(object sender, MultiChangedEventArgs e)
        {
            OnButtonStateChanged(e.EventTemplate);
            MultiChangedEventHandler handler = _stateChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region Matrix

        public IList<MultiButton> MatrixButtons
        {
            get { return _matrix; }
        }

        /// <summary>
        /// Adds the buttons of a menu of the menus data to the matrix.
        /// </summary>
        protected void AddMatrixButtons(ApplicationMenu menu)
        {
            SoftKeyMenu source = new MenuController(ThemeController.Instance.CurrentTheme).GetMenu(menu, null);
            foreach (MultiButton button in new List<MultiButton>(source.Buttons))
            {
                AddMatrixButton(button);
            }
            source.Dispose();
        }

        /// <summary>
        /// Adds a button, with the dialog button images, to the matrix.
        /// </summary>
        protected MultiButton AddMatrixButton(string name, string text, string domainData)
        {
            MultiButton button = new MultiButton(text);
            button.Name = name;
            button.DomainData = domainData;
            button.KeyNormalBackgroundImage = "DisplayDialogBtnDefaultActiveUp";
            button.KeyMouseDownBackgroundImage = "DisplayDialogBtnDefaultActiveDown";
            button.KeyMouseHoverBackgroundImage = "DisplayDialogBtnDefaultSelected";
            button.KeyInactiveBackgroundImage = "DisplayDialogBtnDefaultInactive";
            button.KeyTextColorEnabled = "BtnTextColorDefaultActive";
            button.KeyTextColorDisabled = "BtnTextColorDefaultInactive";
            button.KeyFontMain = "BtnTextFontMainDefault";
            button.KeyFontValue = "BtnTextFontValueDefault";
            button.CurrentTheme = ThemeController.Instance.CurrentTheme;
            AddMatrixButton(button);
            return button;
        }

        private void AddMatrixButton(MultiButton button)
        {
            int place = _matrix.Count;
            button.Size = ButtonSize;
            button.Location = new Point(10 + place % Columns * (ButtonSize.Width + 10), 10 + place / Columns * (ButtonSize.Height + 10));
            button.StateChanged += Button_StateChanged;
            _matrix.Add(button);
            Controls.Add(button);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The side menu's presses go the same way as the matrix's; the focus moves over both.
        /// </summary>
        protected override void OnMenuSet(SoftKeyMenu menu)
        {
            List<MultiButton> focusable = new List<MultiButton>(_matrix);
            foreach (MultiButton button in menu.Buttons)
            {
                button.StateChanged += Button_StateChanged;
                focusable.Add(button);
            }
            SetFocusableControls(focusable);
        }

        protected override void OnThemeChanged()
        {
            foreach (MultiButton button in _matrix)
            {
                button.CurrentTheme = CurrentTheme;
            }
        }

        /// <summary>
        /// Cross presses the menu's return button when no dialog or slider is open.
        /// </summary>
        public override void HandleCrossKey()
        {
            if (HasOpenDialogs || ApplicationMenu.HasSubpanel)
            {
                base.HandleCrossKey();
                return;
            }
            foreach (MultiButton button in ApplicationMenu.Buttons)
            {
                if (button.IsReturn)
                {
                    button.ActivateButton();
                    return;
                }
            }
        }

        #endregion
    }
}
