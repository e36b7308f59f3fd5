/*
 * Shows a full-screen, borderless splash form that draws a themed background on load and then
 * starts a thread named "Application Startup" that runs the delegate given to the constructor. The
 * form then hosts screens that are built on demand and share the panel and button fields: a terms
 * and conditions text with an accept button, a keypad-required message that a click or key press
 * on it dismisses through an event, and a data-sources-needed message whose button reuses the
 * accept button field. Mouse-ups on that button, Enter and the public accept methods all feed one
 * counter. Its first count raises the acceptance event and its second raises the data source
 * selection event. HideSplash clears the status-dialog inhibit flag set in the constructor and
 * releases the background image.
 */
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Toolkit.LanguageTranslation;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

namespace Torrimex.Navsuite.UI
{
    /// <summary>
    /// SplashScreen class
    /// - This Form displays the initial splash screen for when the application is loaded
    /// - This class also is responsible of triggering the application to continue on to hidding this splash screen and 
    ///   and displaying the full application.
    /// </summary>

    [StrongNameIdentityPermission(SecurityAction.Demand,
PublicKey =
"00240000048000009400000006020000002400005253413100040000010001006F1F6A263BACCEBA23AA9400DDE9354FE7779BF2CB7B79813971BCD9A66FB23692ACA9BC3786937DBF9FAC296E6C407C4EB3B71DFD8703A10311512639EF1A18B557EC1D8E2984EDA208E4C0D41B8D779552CB4795B0958EDECE2F0969A297CA6DCEA5D1A3DB09FB9CCB0D044BBDA1654CCFFDEBF8EF5A0E0DDB57885F4394C0")]
    public class SplashScreen : Form
    {
        #region Private Members

        /// <summary>
        /// Declare the components contained within this Form.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// rich text box for Terms And Conditions
        /// </summary>
        private RichTextBox rtbTermsAndConditions;

        /// <summary>
        /// Button to press to Accept Terms And Conditions
        /// </summary>
        private Button btnAcceptConditionsOfUsage;

        /// <summary>
        /// Panel for Terms And Conditions Text
        /// </summary>
        private Panel pnlTextContainer;

        /// <summary>
        /// Run on its own thread by SplashScreen_Load, so it runs alongside the UI thread that owns
        /// this form.
        /// </summary>
        ThreadStart _AppStartDelegate;
        /// <summary>
        /// Set by ShowKeypadRequired, cleared by HideKeypadRequired and read through
        /// IsOnKeypadRequiredScreen.
        /// </summary>
        bool _onKeypadRequiredScreen = false;

        private RichTextBox _rtbKeypadRequired;
        /// <summary>
        /// Non-null only while the data-sources-needed screen is built, which is how ProcessCmdKey
        /// decides which event Enter raises.
        /// </summary>
        private RichTextBox _rtbDataSourcesNeeded;

        /// <summary>
        /// Supplies every image, color and font used here, so it must be set before Load or any
        /// Show method runs.
        /// </summary>
        private Theme _currentTheme;

        #endregion
        
        #region Public Members

        /// <summary>
        /// Constructor for SplashScreen, calls InitializeComponent() and stores the application start delegate.
        /// </summary>
        public SplashScreen(ThreadStart appStartDelegate, Theme currentTheme)
        {
            _currentTheme = currentTheme;

            InitializeComponent();

            // Stays true for the whole life of the splash and is only reset in HideSplash.
            MasterStatusDialog.InhibitMasterStatusDialog = true;
            _AppStartDelegate = appStartDelegate;
            // Lets the form see key events before its child controls.
            KeyPreview = true;
        }

        /// <summary>
        /// Attached in both ShowTermsAndConditions and ShowDataSourcesNeeded right after the button
        /// is first focused.
        /// </summary>
        void btnAcceptConditionsOfUsage_Leave(object sender, EventArgs e)
        {
            // always bring the focus back to the accept button
            btnAcceptConditionsOfUsage.Focus();
        }

        /// <summary>
        /// Returns whether the user has agreed to the terms and conditions
        /// </summary>
        public bool Accepted()
        {
            // True once the counter is 1 or more, so it also holds after the data source step.
            return _AcceptConditionsOfUsageClickedCount > 0;
        }

        // *968 - DataSourceSelection - users pressed the Confirm Data Selection button
        public bool AcceptedDoDataSourceSelection()
        {
            // Shares the counter with Accepted; only a data source selection press brings it to 2.
            return _AcceptConditionsOfUsageClickedCount > 1;
        }

        /// <summary>
        /// Only changes the look; the event is raised on mouse-up.
        /// </summary>
        private void btnAcceptConditionsOfUsage_MouseDown(object sender, MouseEventArgs e)
        {
            ShowButtonDown(btnAcceptConditionsOfUsage);
        }

        private void btnAcceptConditionsOfUsage_MouseUp(object sender, MouseEventArgs e)
        {
            // The hide methods dispose the button and null the field, so a mouse-up that arrives
            // after hiding does nothing.
            if (btnAcceptConditionsOfUsage != null && !btnAcceptConditionsOfUsage.IsDisposed)
            {
                // Keeps the pressed image on screen for 100 ms before it is reset; the UI thread
                // is blocked for that time.
                Thread.Sleep(100);

                ShowButtonUp(btnAcceptConditionsOfUsage);
                OnConditionsOfUseAccepted();
            }
        }

        /// <summary>
        /// Wired by ShowDataSourcesNeeded in place of the accept mouse-up handler; it gives the
        /// same press feedback but advances the counter toward 2.
        /// </summary>
        private void _btnDoDataSourceSelection_MouseUp(object sender, MouseEventArgs e)
        {
            if (btnAcceptConditionsOfUsage != null && !btnAcceptConditionsOfUsage.IsDisposed)
            {
                Thread.Sleep(100);

                ShowButtonUp(btnAcceptConditionsOfUsage);
                OnDoDataSourceSelection();
            }
        }

        #endregion
        #region Protected Members

        /// <summary>
        /// Override to include disposing of any components.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Raised when the keypad-required message is clicked or receives a key press.
        /// </summary>
        public event EventHandler ContinueWithoutOP30EventHandler;

        private void ContinueWithoutOP30()
        {
            if (ContinueWithoutOP30EventHandler != null)
                ContinueWithoutOP30EventHandler(this, EventArgs.Empty);
        }

        public event EventHandler ConditionsOfUseAccepted;

        protected void OnConditionsOfUseAccepted()
        {
            // The shared counter makes this fire only on the first press; repeated clicks or Enter
            // presses after acceptance leave the count at 1 and raise no second event, so the
            // data source press still brings it to 2.
            if (Interlocked.CompareExchange(ref _AcceptConditionsOfUsageClickedCount, 1, 0) == 0)
            {
                if (ConditionsOfUseAccepted != null)
                    ConditionsOfUseAccepted(this, EventArgs.Empty);
            }
        }

        // *968 - DataSourceSelection - button press handler for Data Source Selection button
        public event EventHandler DoDataSourceSelection;
        /// <summary>
        /// Increment returns the new value, so only the press that lands on exactly 2 raises the
        /// event. After acceptance (count 1) a press gives 2 and fires; later presses give 3, 4 and
        /// fire nothing. A press from 0 gives 1, fires nothing, and Accepted then returns true.
        /// </summary>
        protected void OnDoDataSourceSelection()
        {
            if (Interlocked.Increment(ref _AcceptConditionsOfUsageClickedCount) == 2)
            {
                if (DoDataSourceSelection != null)
                    DoDataSourceSelection(this, EventArgs.Empty);
            }
        }

        // *968 - DataSourceSelection - number of button presses: 1 for Accept, 2 for Data Source Selection
        int _AcceptConditionsOfUsageClickedCount;

        #endregion
        #region Private Methods

        /// <summary>
        /// Builds only the bare form; the text, panel and button controls are created later by the
        /// Show methods.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            BackColor = Color.Black;

            StartPosition = FormStartPosition.Manual;
            DisplayScreen.MoveFormIntoVisibleArea(this);
            DisplayScreen.SetFormSizeToScreenSize(this);

            ControlBox = false;
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "SplashScreen";
            Text = "SplashScreen";
            Load += new EventHandler(SplashScreen_Load);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Method to accept the terms and conditions without the user pressing the accept button.
        /// </summary>
        public void AcceptTermsAndConditions()
        {
            // Uses the button without a null check, so ShowTermsAndConditions must have built it
            // first; the press and release give the same feedback a mouse press would.
            ShowButtonDown(btnAcceptConditionsOfUsage);
            Thread.Sleep(100);
            ShowButtonUp(btnAcceptConditionsOfUsage);

            OnConditionsOfUseAccepted();

            Logging.TraceLogFilter.Default.WriteLine(System.Diagnostics.TraceLevel.Info, "Terms and conditions accepted");
        }

        // *968 - DataSourceSelection - accept as used for the Data Source Selection button
        public void AcceptDataSourceSelection()
        {
            // Needs ShowDataSourcesNeeded to have built the button first, for the same reason as
            // AcceptTermsAndConditions.
            ShowButtonDown(btnAcceptConditionsOfUsage);
            Thread.Sleep(100);
            ShowButtonUp(btnAcceptConditionsOfUsage);

            OnDoDataSourceSelection();

            Logging.TraceLogFilter.Default.WriteLine(System.Diagnostics.TraceLevel.Info, "Data Source Selection accepted");
        }

        private void SplashScreen_Load(object sender, EventArgs e)
        {
            if (AppSettingsHelper.ShowSplashImage)
            {
                // Scales the themed image to the form's Size, which InitializeComponent set to the
                // screen size.
                BackgroundImage = new Bitmap(_currentTheme.GetImage("SplashscreenBackground"), Size);
                // Pumps messages so the background can paint before the startup thread begins its
                // work.
                Application.DoEvents(); 
            }

            NavSuiteStartup.TraceLogFilter.WriteLine(System.Diagnostics.TraceLevel.Verbose, "Starting Application Startup thread");
            // The thread is started and not kept, so nothing here waits for it or joins it.
            new Thread(_AppStartDelegate) { Name = "Application Startup" }.Start();
        }

        /// <summary>
        /// Clears the property after disposing so the form never paints a disposed image.
        /// </summary>
        private void DisposeBackGround()
        {
            if (BackgroundImage != null)
            {
                BackgroundImage.Dispose();
                BackgroundImage = null;
            }
        }
        /// <summary>
        /// Method to Show the Terms And Conditions 
        /// </summary>
        public void ShowTermsAndConditions()
        {
            string termsAndConditionsFile;
            // Only the product code's prefix changes; every other product falls through to the
            // default prefix.
            switch (AppSettingsHelper.Product)
            {
                case ProductCode.SIMRAD:
                    termsAndConditionsFile = "Simrad";
                    break;
                default:
                    termsAndConditionsFile = "Northstar";
                    break;
            }

            // The prefix is joined to a pattern with a {0} placeholder that the language helper
            // resolves against the translations directory.
            var fileName = LT.GetLanguageSpecificFilePath(termsAndConditionsFile+"_TermsAndConditions_{0}.rtf", DataDirectoryHelper.TranslationsPath);

            // Creates fresh controls on each call and overwrites the fields, so
            // HideTermsAndConditions must release the previous set first.
            rtbTermsAndConditions = new RichTextBox();
            btnAcceptConditionsOfUsage = new Button();
            pnlTextContainer = new Panel();
            this.SuspendLayout();
            pnlTextContainer.SuspendLayout();

            rtbTermsAndConditions.BorderStyle = BorderStyle.None;
            rtbTermsAndConditions.ReadOnly = true;
            // With Dock set to Fill, docking overrides the Location and Size given below.
            rtbTermsAndConditions.Dock = DockStyle.Fill;
            rtbTermsAndConditions.Location = new System.Drawing.Point(10,10);
            rtbTermsAndConditions.Margin = new Padding(100);
            // The control's Name holds the full resolved file path.
            rtbTermsAndConditions.Name = fileName;
            rtbTermsAndConditions.ScrollBars = RichTextBoxScrollBars.None;

            rtbTermsAndConditions.Size = new Size(780, 518);
            rtbTermsAndConditions.TabIndex = 0;
            rtbTermsAndConditions.Text = "";
            // RichTextBox.LoadFile reads the path as RTF, so the text comes from the file, not
            // from the empty Text set above.
            rtbTermsAndConditions.LoadFile(fileName);
            rtbTermsAndConditions.BackColor = _currentTheme.GetColor("RightMenuTextAreaBackColor");
            rtbTermsAndConditions.ForeColor = _currentTheme.GetColor("RightMenuTextAreaForeColor");

            btnAcceptConditionsOfUsage.BackColor = Color.Silver;
            btnAcceptConditionsOfUsage.BackgroundImageLayout = ImageLayout.Stretch;
            btnAcceptConditionsOfUsage.Dock = DockStyle.Bottom;
            btnAcceptConditionsOfUsage.FlatStyle = FlatStyle.Flat;
            btnAcceptConditionsOfUsage.Font = _currentTheme.GetFont("ApplicationTitleFont");
            btnAcceptConditionsOfUsage.Location = new Point( 0, 538 );
            btnAcceptConditionsOfUsage.Margin = new Padding(0);
            btnAcceptConditionsOfUsage.Name = "btnAcceptConditionsOfUsage";
            btnAcceptConditionsOfUsage.Size = new System.Drawing.Size(800, 62);
            btnAcceptConditionsOfUsage.TabIndex = 4;
            btnAcceptConditionsOfUsage.Text = LT.Get("Accept Conditions of Use");
            btnAcceptConditionsOfUsage.UseVisualStyleBackColor = false;
            btnAcceptConditionsOfUsage.Visible = true;

            btnAcceptConditionsOfUsage.MouseDown += new MouseEventHandler(btnAcceptConditionsOfUsage_MouseDown);
            btnAcceptConditionsOfUsage.MouseUp += new MouseEventHandler(btnAcceptConditionsOfUsage_MouseUp);

            // Sets the released image and active text color before the button is first shown.
            ShowButtonUp(btnAcceptConditionsOfUsage);

            pnlTextContainer.BackColor = _currentTheme.GetColor("RightMenuTextAreaBackColor");
            pnlTextContainer.Controls.Add(rtbTermsAndConditions);
            pnlTextContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlTextContainer.Location = new System.Drawing.Point(0,0);
            pnlTextContainer.Name = "pnlTextContainer";
            // The panel's 10-pixel padding makes the themed border around the docked text box.
            pnlTextContainer.Padding = new Padding(10);
            pnlTextContainer.Size = new System.Drawing.Size(800, 538);
            pnlTextContainer.TabIndex = 5;
            pnlTextContainer.Visible = true;

            // The Fill panel goes in before the Bottom button, so docking gives the button the
            // bottom strip and the panel fills what is left.
            Controls.Add(pnlTextContainer);
            Controls.Add(btnAcceptConditionsOfUsage);
 
            pnlTextContainer.ResumeLayout(false);
            this.ResumeLayout();

            // Focus is set before the Leave handler is attached, so it is the Leave handler that
            // keeps the focus on this button from then on.
            btnAcceptConditionsOfUsage.Focus();
            btnAcceptConditionsOfUsage.Leave += new System.EventHandler(btnAcceptConditionsOfUsage_Leave);
        }

        /// <summary>
        /// Hide the terms and conditions so they don't appear behind the Menu form.
        /// </summary>
        public void HideTermsAndConditions()
        {
            // Dereferences all three fields without checks, so it needs ShowTermsAndConditions to
            // have run since the last hide.
            this.SuspendLayout();

            pnlTextContainer.Visible = false;
            btnAcceptConditionsOfUsage.Visible = false;

            this.Controls.Remove(pnlTextContainer);
            this.Controls.Remove(btnAcceptConditionsOfUsage);

            this.ResumeLayout();

            // The controls are removed from the form before disposal so layout never touches a
            // disposed control.
            rtbTermsAndConditions.Dispose();
            pnlTextContainer.Dispose();
            btnAcceptConditionsOfUsage.Dispose();

            // Nulling the button makes Enter in ProcessCmdKey and late mouse-ups do nothing.
            rtbTermsAndConditions = null;
            pnlTextContainer = null;
            btnAcceptConditionsOfUsage = null;
        }

        public bool IsOnKeypadRequiredScreen
        {
            get { return _onKeypadRequiredScreen; }
        }

        public void ShowKeypadRequired()
        {
            // The resolved path is used only as the control's Name; the text shown comes from the
            // translation key below.
            var fileName = LT.GetLanguageSpecificFilePath("KeypadRequired_{0}.rtf", DataDirectoryHelper.TranslationsPath);
            
            _rtbKeypadRequired = new RichTextBox();
            pnlTextContainer = new Panel();
            this.SuspendLayout();
            pnlTextContainer.SuspendLayout();

            _rtbKeypadRequired.BorderStyle = BorderStyle.None;
            _rtbKeypadRequired.ReadOnly = true;
            _rtbKeypadRequired.Dock = DockStyle.Fill;

            // A fixed font size is used instead of a theme font.
            _rtbKeypadRequired.Font = new Font("Arial", 22);

            _rtbKeypadRequired.Location = new System.Drawing.Point(10, 10);
            _rtbKeypadRequired.Margin = new Padding(100);
            _rtbKeypadRequired.Name = fileName;
            _rtbKeypadRequired.ScrollBars = RichTextBoxScrollBars.None;

            _rtbKeypadRequired.Size = new Size(780, 518);
            _rtbKeypadRequired.TabIndex = 0;
            _rtbKeypadRequired.Text = LT.Get("_noOP30OnStartupMessage");
            _rtbKeypadRequired.BackColor = _currentTheme.GetColor("RightMenuTextAreaBackColor");
            _rtbKeypadRequired.ForeColor = _currentTheme.GetColor("RightMenuTextAreaForeColor");
            // Either a key press or a mouse click on the message raises the continue event, with
            // no check of which key or button.
            _rtbKeypadRequired.KeyPress += 
                new KeyPressEventHandler(KeypadRequired_KeyPress);
            _rtbKeypadRequired.MouseClick +=
                new MouseEventHandler(_rtbKeypadRequired_MouseClick);

            pnlTextContainer.BackColor = _currentTheme.GetColor("RightMenuTextAreaBackColor");
            pnlTextContainer.Controls.Add(_rtbKeypadRequired);
            pnlTextContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlTextContainer.Location = new System.Drawing.Point(0, 0);
            pnlTextContainer.Name = "pnlTextContainer";
            pnlTextContainer.Padding = new Padding(10);
            pnlTextContainer.Size = new System.Drawing.Size(800, 538);
            pnlTextContainer.TabIndex = 5;
            pnlTextContainer.Visible = true;

            Controls.Add(pnlTextContainer);

            pnlTextContainer.ResumeLayout(false);
            this.ResumeLayout();

            // Set only after layout resumes, once the screen is fully on the form.
            _onKeypadRequiredScreen = true;
        }

        void _rtbKeypadRequired_MouseClick(object sender, MouseEventArgs e)
        {
            ContinueWithoutOP30();
        }

        public void KeypadRequired_KeyPress(object sender, KeyPressEventArgs e)
        {
            ContinueWithoutOP30();
        }

        /// <summary>
        /// Needs ShowKeypadRequired to have run first, as both fields are used without null checks.
        /// </summary>
        public void HideKeypadRequired()
        {
            this.SuspendLayout();

            pnlTextContainer.Visible = false;

            this.Controls.Remove(pnlTextContainer);

            this.ResumeLayout();

            _rtbKeypadRequired.Dispose();
            pnlTextContainer.Dispose();

            _rtbKeypadRequired = null;
            pnlTextContainer = null;

            _onKeypadRequiredScreen = false;
        }


        // *968 - DataSourceSelection - display the data sources needed message with the Data Source Selection button, not the Accept button
        public void ShowDataSourcesNeeded()
        {
            // Reuses the accept button field, so Enter, the focus and Leave handling, and
            // HideDatasourcesNeeded all act on this button.
            _rtbDataSourcesNeeded = new RichTextBox();
            btnAcceptConditionsOfUsage = new Button();
            pnlTextContainer = new Panel();
            this.SuspendLayout();
            pnlTextContainer.SuspendLayout();

            _rtbDataSourcesNeeded.BorderStyle = BorderStyle.None;
            _rtbDataSourcesNeeded.ReadOnly = true;
            _rtbDataSourcesNeeded.Dock = DockStyle.Fill;
            _rtbDataSourcesNeeded.Font = new Font("Arial", 26);
            _rtbDataSourcesNeeded.Location = new System.Drawing.Point(10, 10);
            _rtbDataSourcesNeeded.Margin = new Padding(100);
            _rtbDataSourcesNeeded.Name = "Data Sources Needed";
            _rtbDataSourcesNeeded.ScrollBars = RichTextBoxScrollBars.None;

            _rtbDataSourcesNeeded.Size = new Size(780, 518);
            _rtbDataSourcesNeeded.TabIndex = 0;
            _rtbDataSourcesNeeded.BackColor = _currentTheme.GetColor("RightMenuTextAreaBackColor");
            _rtbDataSourcesNeeded.ForeColor = _currentTheme.GetColor("RightMenuTextAreaForeColor");

            btnAcceptConditionsOfUsage.BackColor = Color.Silver;
            btnAcceptConditionsOfUsage.BackgroundImageLayout = ImageLayout.Stretch;
            btnAcceptConditionsOfUsage.Dock = DockStyle.Bottom;
            btnAcceptConditionsOfUsage.FlatStyle = FlatStyle.Flat;
            btnAcceptConditionsOfUsage.Font = _currentTheme.GetFont("ApplicationTitleFont");
            btnAcceptConditionsOfUsage.Location = new Point( 0, 538 );
            btnAcceptConditionsOfUsage.Margin = new Padding(0);
            btnAcceptConditionsOfUsage.Name = "btnAcceptConditionsOfUsage";
            btnAcceptConditionsOfUsage.Size = new System.Drawing.Size(800, 62);
            btnAcceptConditionsOfUsage.TabIndex = 4;
            btnAcceptConditionsOfUsage.Text = LT.Get("Do Data Source Selection Now");
            btnAcceptConditionsOfUsage.UseVisualStyleBackColor = false;
            btnAcceptConditionsOfUsage.Visible = true;

            btnAcceptConditionsOfUsage.MouseDown += new MouseEventHandler(btnAcceptConditionsOfUsage_MouseDown);
            // This mouse-up handler advances the counter toward 2 instead of raising acceptance.
            btnAcceptConditionsOfUsage.MouseUp += new MouseEventHandler(_btnDoDataSourceSelection_MouseUp);

            ShowButtonUp(btnAcceptConditionsOfUsage);

            pnlTextContainer.BackColor = _currentTheme.GetColor("RightMenuTextAreaBackColor");
            pnlTextContainer.Controls.Add(_rtbDataSourcesNeeded);
            pnlTextContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlTextContainer.Location = new System.Drawing.Point(0, 0);
            pnlTextContainer.Name = "pnlTextContainer";
            pnlTextContainer.Padding = new Padding(10);
            pnlTextContainer.Size = new System.Drawing.Size(800, 538);
            pnlTextContainer.TabIndex = 5;
            pnlTextContainer.Visible = true;

            // Removes whatever controls are still on the form before this screen's panel and
            // button are added.
            Controls.Clear();
            Controls.Add(pnlTextContainer);

            Controls.Add(btnAcceptConditionsOfUsage);

            pnlTextContainer.ResumeLayout(false);
            this.ResumeLayout();
            // The text is assigned after layout resumes, once the box has its final docked size.
            _rtbDataSourcesNeeded.Text = LT.Get("_dataSourceSelectionNeededMessage");

            // keep the focus on the Do Data Source Selection button
            btnAcceptConditionsOfUsage.Focus();
            btnAcceptConditionsOfUsage.Leave += new System.EventHandler(btnAcceptConditionsOfUsage_Leave);
        }

        public void HideDatasourcesNeeded()
        {
            // Does nothing unless ShowDataSourcesNeeded has run since the last hide.
            if(_rtbDataSourcesNeeded != null)
            {
                this.SuspendLayout();

                pnlTextContainer.Visible = false;
                btnAcceptConditionsOfUsage.Visible = false;

                this.Controls.Remove(pnlTextContainer);
                this.Controls.Remove(btnAcceptConditionsOfUsage);

                this.ResumeLayout();

                _rtbDataSourcesNeeded.Dispose();
                pnlTextContainer.Dispose();
                btnAcceptConditionsOfUsage.Dispose();

                _rtbDataSourcesNeeded = null;
                pnlTextContainer = null;
                btnAcceptConditionsOfUsage = null;
            }
        }



        /// <summary>
        /// Reverses the inhibit flag set in the constructor, then frees the background bitmap made
        /// in SplashScreen_Load.
        /// </summary>
        public void HideSplash()
        {
            MasterStatusDialog.InhibitMasterStatusDialog = false;
            Hide();
            DisposeBackGround();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+Z is checked on the key code alone, so Ctrl+Shift+Z also matches.
            if ((keyData & Keys.Control) == Keys.Control)
            {
                Keys key = (keyData & Keys.KeyCode);

                if (key == Keys.Z)
                {
                    Application.Exit();
                    // Application.Exit closes the message loops; Environment.Exit then ends the
                    // process with code 1, including the startup thread.
                    System.Environment.Exit(1);
                }
            }
            else if (keyData == Keys.Return)
            {
                // Enter presses the button on screen: the data source selection button while its
                // screen is shown, else the accept button.
                if (btnAcceptConditionsOfUsage != null)
                {
                    ShowButtonDown(btnAcceptConditionsOfUsage);
                    Thread.Sleep(100);

                    // ShowButtonDown pumps messages, so a queued handler may have hidden the
                    // screen and disposed the button during the pause.
                    if (btnAcceptConditionsOfUsage != null && !btnAcceptConditionsOfUsage.IsDisposed)
                    {
                        btnAcceptConditionsOfUsage.ForeColor = _currentTheme.GetColor("BtnTextColorDefaultInactive");

                        ShowButtonUp(btnAcceptConditionsOfUsage);
                        // The data-sources message box tells the two screens apart, because both
                        // screens store their button in the same field.
                        if (_rtbDataSourcesNeeded != null)
                        {
                            OnDoDataSourceSelection();
                        }
                        else
                        {
                            OnConditionsOfUseAccepted();
                        }
                    }
                }
            }

            // Every key, Enter included, is still passed on to the base handling.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Pumps messages so the change shows at once, even when the caller then blocks the UI
        /// thread.
        /// </summary>
        private void ShowButtonUp(Button prButton)
        {
            prButton.BackgroundImage = _currentTheme.GetImage("AcceptBtnUp");
            prButton.ForeColor = _currentTheme.GetColor("BtnTextColorDefaultActive");
            Application.DoEvents();
        }

        /// <summary>
        /// Changes only the image, not the text color, and pumps messages so the pressed look
        /// paints before the caller's pause.
        /// </summary>
        private void ShowButtonDown(Button prButton)
        {
            prButton.BackgroundImage = _currentTheme.GetImage("AcceptBtnDown");
            Application.DoEvents();
        }
        #endregion
    }
}
