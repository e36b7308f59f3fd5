using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.UICanvas;

namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// A pane of the main window: the application it shows, its menu (built by its controller),
    /// the dialogs open over it, and the hooks the pane content manager calls. The hooks a pane
    /// has no use for do nothing here; panes that need them override them.
    /// </summary>
    public class PaneBaseControl : Control, IDialogManager
    {
        #region Fields

        private static readonly List<PaneDialog> _allDialogs = new List<PaneDialog>();

        private readonly List<PaneDialog> _dialogs = new List<PaneDialog>();
        private readonly FocusManager _focusManager = new FocusManager();
        private Theme _theme;
        private bool _active;

        #endregion

        public PaneBaseControl(ApplicationType applicationType, string subType, string subSubType)
        {
            ApplicationType = applicationType;
            PaneSubType = subType;
            PaneSubSubType = subSubType;
            Name = applicationType + subType;
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        #region Static members

        /// <summary>
        /// True while any pane has a dialog open.
        /// </summary>
        public static bool AnyDialogOpen
        {
            get { return _allDialogs.Count > 0; }
        }

        /// <summary>
        /// Given the top menu's control button (Nav50); no pane here uses it.
        /// </summary>
        public static void SetControlButton(MultiButton controlButton)
        {
        }

        #endregion

        #region Properties

        public int PanePosition { get; set; }
        public bool PaneIsMaximized { get; set; }
        public Point DialogLocation { get; set; }
        public ControllerBase Controller { get; protected set; }
        public IAppContentControl ContentControl { get; set; }
        public bool HookedUpToEvents { get; set; }
        public ApplicationType ApplicationType { get; private set; }
        public string PaneSubType { get; private set; }
        public string PaneSubSubType { get; private set; }
        public SoftKeyMenu ApplicationMenu { get; private set; }
        public bool ControlClicked { get; set; }
        public bool DVDAutoPlay { get; set; }
        public bool Muted { get; private set; }

        /// <summary>
        /// Setting the theme colours the pane and its menu.
        /// </summary>
        public Theme CurrentTheme
        {
            get { return _theme; }
            set
            {
                _theme = value;
                BackColor = value.GetColor("PaneBackColor");
                ForeColor = value.GetColor("PaneForeColor");
                Font = value.GetFont("ApplicationTitleFont");
                if (ApplicationMenu != null)
                {
                    ApplicationMenu.CurrentTheme = value;
                }
                OnThemeChanged();
                Invalidate();
            }
        }

        /// <summary>
        /// Panes here have no drawn control shape.
        /// </summary>
        public virtual bool HasControlShape
        {
            get { return false; }
        }

        #endregion

        #region Menu and focus

        /// <summary>
        /// Called by the controller with the pane's menu; the menu's buttons become the pane's
        /// focusable controls.
        /// </summary>
        internal void SetApplicationMenu(SoftKeyMenu menu)
        {
            ApplicationMenu = menu;
            SetFocusableControls(menu.Buttons);
            if (_theme != null)
            {
                menu.CurrentTheme = _theme;
            }
            OnMenuSet(menu);
        }

        /// <summary>
        /// Sets the controls the focus moves between (wrapping).
        /// </summary>
        protected void SetFocusableControls(IEnumerable<MultiButton> controls)
        {
            _focusManager.SetFocusableControls(true, new List<MultiButton>(controls).ToArray());
        }

        public FocusManager GetFocusManager()
        {
            return _focusManager;
        }

        public void SetMenuPanel(string panelName)
        {
            ApplicationMenu.SetCurrentPanel(panelName);
        }

        /// <summary>
        /// Up and Down (and Left and Right, and the keypad's arrows 8, 2, 4 and 6) move the focus
        /// through the pane's focusable controls.
        /// </summary>
        public void FocusTransfer(Keys keyCode)
        {
            if (keyCode == Keys.Up || keyCode == Keys.Left || keyCode == Keys.NumPad8 || keyCode == Keys.NumPad4)
            {
                _focusManager.GoFocus(FocusRequest.MoveUp);
            }
            else if (keyCode == Keys.Down || keyCode == Keys.Right || keyCode == Keys.NumPad2 || keyCode == Keys.NumPad6)
            {
                _focusManager.GoFocus(FocusRequest.MoveDown);
            }
        }

        #endregion

        #region Dialogs

        public bool HasOpenDialogs
        {
            get { return _dialogs.Count > 0; }
        }

        public PaneDialog TopDialog
        {
            get { return _dialogs.Count > 0 ? _dialogs[_dialogs.Count - 1] : null; }
        }

        public void ShowReport(string text, string title)
        {
            ShowDialog(new PaneDialog(title, text, false, _theme));
        }

        /// <summary>
        /// Opens the dialog for entering test values (diagnostics).
        /// </summary>
        public void ShowTestValuesInputform()
        {
            ShowDialog(new PaneDialog("Test Values", string.Empty, true, _theme));
        }

        public void CloseDialog()
        {
            if (TopDialog != null)
            {
                TopDialog.Close();
            }
        }

        public void CloseAllDialogs()
        {
            while (TopDialog != null)
            {
                TopDialog.Close();
            }
        }

        private void ShowDialog(PaneDialog dialog)
        {
            dialog.Location = DialogLocation;
            dialog.FormClosed += (sender, e) =>
            {
                _dialogs.Remove(dialog);
                _allDialogs.Remove(dialog);
            };
            _dialogs.Add(dialog);
            _allDialogs.Add(dialog);
            dialog.Show(FindForm());
        }

        #endregion

        #region Activation, keys and modes

        public void ActivatePane()
        {
            _active = true;
            Invalidate();
        }

        public void DeactivatePane()
        {
            _active = false;
            Invalidate();
        }

        /// <summary>
        /// Tick: accepts the slider shown in the pane's menu, or closes the top dialog, or presses
        /// the focused button.
        /// </summary>
        public virtual void HandleTickKey()
        {
            if (ApplicationMenu.AcceptSubpanel())
            {
                return;
            }
            if (TopDialog != null)
            {
                TopDialog.Close();
                return;
            }
            MultiButton button = _focusManager.GetFocus() as MultiButton;
            if (button != null)
            {
                button.ActivateButton();
            }
        }

        /// <summary>
        /// Cross: cancels the slider shown in the pane's menu, or closes the top dialog.
        /// </summary>
        public virtual void HandleCrossKey()
        {
            if (!ApplicationMenu.CancelSubpanel())
            {
                CloseDialog();
            }
        }

        public void SetMute(bool mute)
        {
            Muted = mute;
        }

        public void ToggleMenuMode()
        {
            SharedModuleManager.UIModeHandler.ToggleMode();
        }

        public void AppUIModeChanged(UIMode mode)
        {
        }

        /// <summary>
        /// In menu mode the keypad works as a mouse; otherwise it drives the application.
        /// </summary>
        public void SetOP30Mapping(UIMode mode)
        {
            OP30.OP30Mapping = mode == UIMode.Menu ? OP30MappingEnum.FullMouse : OP30MappingEnum.Cyvario;
        }

        public void SetMenuModeIndicator(UIMode mode)
        {
            Invalidate();
        }

        public bool IsValid()
        {
            return !IsDisposed;
        }

        /// <summary>
        /// Closes the pane's dialogs and any sub-panel of its menu before the pane leaves the form.
        /// </summary>
        public void Cleanup()
        {
            CloseAllDialogs();
            if (ApplicationMenu != null)
            {
                ApplicationMenu.RemoveSubpanel();
            }
        }

        #endregion

        #region Hooks for panes that need them

        public virtual void PaneHasResized() { Invalidate(); }
        public virtual bool IsFullScreen() { return false; }
        public virtual void ReturnFromFullScreen() { }
        public virtual Canvas GetCanvas() { return null; }
        public virtual void PanEventEnd() { }
        public virtual bool PanEvent(Keys keyCode) { return false; }
        public virtual void ZoomEvent(Keys keyCode) { }
        public virtual bool AppKey(Keys keyCode) { return false; }
        public virtual void ShowBoat() { }
        public virtual void NotifyMOB() { }
        public virtual void NotifyEventMark() { }
        public virtual void NotifyDisplay() { }
        public virtual void NotifyAlarms() { }
        public virtual void HandleWindowsMessage(ref Message message) { }
        public virtual void PausePlaybackIfPlaying() { }
        public virtual void ResumePlaybackIfPaused() { }
        public virtual void DisplayOrPageButton() { }
        protected virtual void OnThemeChanged() { }
        protected virtual void OnMenuSet(SoftKeyMenu menu) { }

        #endregion

        #region Control overrides

        protected override void OnMouseDown(MouseEventArgs e)
        {
            ControlClicked = true;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// The active pane has a border of the text colour, the others one of the theme's
        /// inactive border colour.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_active || _theme != null)
            {
                using (Pen pen = new Pen(_active ? ForeColor : _theme.GetColor("PaneInactiveBorderColor"), 2))
                {
                    e.Graphics.DrawRectangle(pen, 1, 1, Width - 2, Height - 2);
                }
            }
        }

        #endregion
    }
}
