using System;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.SharedUI;
using ButtonState = Torrimex.Navsuite.Common.UI.ButtonState;

namespace Torrimex.Navsuite.Applications.Dialog
{
    /// <summary>
    /// The application selector (ChangePaneDialog page): a button per application, raising
    /// "ChangePane|App|Sub|View|Mode", where the mode (FullPane or CurrentPane) is chosen with the
    /// menu's Full Pane and Current Pane buttons.
    /// </summary>
    public class AppSelectorPaneForm : ButtonMatrixPaneForm
    {
        private string _changePaneMode = "FullPane";
        private PaneBaseControl _activePane;

        public AppSelectorPaneForm()
            : base("ChangePane", SharedUI.ApplicationMenu.ChangePaneDialog)
        {
            AddMatrixButtons(SharedUI.ApplicationMenu.ChangePaneMatrix);
            foreach (MultiButton button in MatrixButtons)
            {
                button.Tag = button.DomainData;
            }
            MatrixButtons[MatrixButtons.Count - 1].Visible = AppSettingsHelper.ShowDiagnostics;
            ChangePaneMode = _changePaneMode;
        }

        /// <summary>
        /// Raised by the Development button (shown with ShowDiagnostics).
        /// </summary>
        public event EventHandler ShowDevelopmentData;

        /// <summary>
        /// Whether a chosen application fills the Factory page (FullPane) or the current pane
        /// (CurrentPane).
        /// </summary>
        public string ChangePaneMode
        {
            get { return _changePaneMode; }
            set
            {
                _changePaneMode = value;
                foreach (MultiButton button in MatrixButtons)
                {
                    string data = (string)button.Tag;
                    if (data.StartsWith("ChangePane|"))
                    {
                        button.DomainData = data + "|" + value;
                    }
                }
                if (ApplicationMenu != null)
                {
                    ApplicationMenu.GetButton("btnFullPane").CurrentSelectedChildIndex = value == "FullPane" ? 0 : 1;
                    ApplicationMenu.GetButton("btnCurrentPane").CurrentSelectedChildIndex = value == "CurrentPane" ? 0 : 1;
                }
            }
        }

        public PaneBaseControl[] CurrentPanes { get; set; }

        /// <summary>
        /// The pane active before the selector opened; its application's button is shown active.
        /// </summary>
        public PaneBaseControl ActivePane
        {
            set { _activePane = value; }
        }

        /// <summary>
        /// The setup dialog is a page of its own (SetupDialog) here, so the selector never holds
        /// one open.
        /// </summary>
        public bool SystemSetupDialogOpen
        {
            get { return false; }
        }

        public void CloseSystemSetupDialog()
        {
        }

        /// <summary>
        /// Disables the buttons of applications that cannot be shown, and marks the one of the
        /// pane active before the selector opened.
        /// </summary>
        public void SetApplicationAvailability()
        {
            foreach (MultiButton button in MatrixButtons)
            {
                string[] data = ((string)button.Tag).Split('|');
                if (data[0] != "ChangePane")
                {
                    continue;
                }
                ApplicationType type = (ApplicationType)Enum.Parse(typeof(ApplicationType), data[1]);
                ApplicationBase application = ApplicationManager.Instance.GetApplication(type);
                bool available = application.GetAppUnavailableReason(new ChangePaneContentsEventArgs(type, 0)) == AppUnavailableReason.NONE;
                if (!available)
                {
                    button.State = ButtonState.Disabled;
                }
                else
                {
                    button.State = _activePane != null && _activePane.ApplicationType == type ? ButtonState.Active : ButtonState.Normal;
                }
            }
        }

        protected override void OnMenuSet(SoftKeyMenu menu)
        {
            base.OnMenuSet(menu);
            ChangePaneMode = _changePaneMode;
        }

        protected override void OnButtonStateChanged(MultiButton button)
        {
            string[] data = button.DomainData.Split('|');
            if (data[0] == "Mode")
            {
                ChangePaneMode = data[1];
            }
            else if (data[0] == "Development" && ShowDevelopmentData != null)
            {
                ShowDevelopmentData(this, EventArgs.Empty);
            }
        }
    }
}
