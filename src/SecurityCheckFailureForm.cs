/*
 * A full-screen form that stays up while a background search for a security key runs, and shows
 * retry instructions if the search fails. The constructor forces a window handle and starts the
 * search. StartFullSecurityChecking disables Retry and launches a background thread whose result
 * comes back through Invoke. On success the form closes; on failure HandleSecurityCheckFailed
 * re-enables Retry and shows instructions that include the machine serial number. Clicking Retry
 * or pressing Enter starts a new search, and Ctrl+Z ends the process.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.ImageLoader;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Toolkit.Security;
using Torrimex.Navsuite.DataCommon;
using System.Threading;
using System.IO;
using System.Security.Permissions;

namespace Torrimex.Navsuite
{
    [StrongNameIdentityPermission(SecurityAction.Demand, PublicKey="00240000048000009400000006020000002400005253413100040000010001006F1F6A263BACCEBA23AA9400DDE9354FE7779BF2CB7B79813971BCD9A66FB23692ACA9BC3786937DBF9FAC296E6C407C4EB3B71DFD8703A10311512639EF1A18B557EC1D8E2984EDA208E4C0D41B8D779552CB4795B0958EDECE2F0969A297CA6DCEA5D1A3DB09FB9CCB0D044BBDA1654CCFFDEBF8EF5A0E0DDB57885F4394C0")]
    public class SecurityCheckFailureForm : Form
    {
        private const string RetryButtonUpImage = ".SplashScreen.top-buttom-static.bmp";
        private const string RetryButtonDownImage = ".SplashScreen.top-buttom-selected.bmp";

        private string _imagePathBase;
        private Thread _SecurityCheckThread;
        private string _SecurityCheckFailureTextFilePath;

        #region Constructor

        public SecurityCheckFailureForm()
        {
            InitializeComponent();
            // The handle is created up front so the worker thread's Invoke calls have a UI thread
            // to marshal to, even if the search finishes before the form is shown.
            CreateHandle();
            _imagePathBase = Torrimex.Navsuite.Common.AppSettingsHelper.ImageResourceBasePath;

             btnRetry.BackgroundImage = IL.GetBitmap(_imagePathBase + RetryButtonUpImage);
            // The file name pattern is resolved for the current language; whether the file exists
            // is checked only when a failure is displayed.
            _SecurityCheckFailureTextFilePath = LT.GetLanguageSpecificFilePath("SecurityCheckFailure_{0}.rtf", DataDirectoryHelper.TranslationsPath);

            StartFullSecurityChecking();
            
        }

        private void StartFullSecurityChecking()
        {
            // Retry stays disabled until a failure is reported, so the UI starts only one search
            // thread at a time.
            btnRetry.Enabled = false;
            txtInstructions.Text = "Please wait while the drives are searched for a security key. This may take several minutes";
            _SecurityCheckThread = new Thread(PerformFullSecurityChecking);
            // A background thread does not keep the process alive if the application exits while
            // the search is still running.
            _SecurityCheckThread.IsBackground = true;
            _SecurityCheckThread.Name = "SecurityCheckThread";
            _SecurityCheckThread.Start();
        }

        private void PerformFullSecurityChecking()
        {
            ThreadMonitor.LogThreadID(Thread.CurrentThread);
            bool bSecurityDllPresentOverride = true;
            // This runs on the worker thread, so UI changes go to the form's thread through
            // Invoke, which blocks until they finish.
            if (SecurityAssemblyChecker.PerformFullSecurityChecking(bSecurityDllPresentOverride))
            {
                Invoke(new ThreadStart(Close));
            }
            else
            {
                Invoke(new ThreadStart(HandleSecurityCheckFailed));
            }
        }

        #endregion

        #region "Event Handlers"

        private void HandleSecurityCheckFailed()
        {
            ThreadMonitor.LogThreadID(Thread.CurrentThread, "HandleSecurityCheckFailed");

            btnRetry.Enabled = true;

            string machineID = SecurityAssemblyChecker.MachineHddSerialNumber;

            if (File.Exists(_SecurityCheckFailureTextFilePath))
            {
                string text = File.ReadAllText(_SecurityCheckFailureTextFilePath);
                // Every <<Machine_ID>> placeholder in the RTF text is replaced by the disk serial
                // number before display.
                text = text.Replace("<<Machine_ID>>", machineID);
                txtInstructions.Rtf = text;
            }
            else
            {
                // Used when no translated RTF file exists for the current language.
                txtInstructions.Text = "Connect a portable drive containing a security key to this machine and then click the" +
                                " retry button. Please quote the following number " + machineID + " to customer" +
                                " support to have a security key generated for this machine.";
            }

        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            StartFullSecurityChecking();
        }

        private void HandleEnterPressed()
        {
            // Like the Retry button, disabled while a search runs, Enter then does nothing.
            if (!btnRetry.Enabled)
            {
                return;
            }

            // Pressing Enter imitates a click. The pressed image is shown and DoEvents lets it
            // paint; after 100 ms the normal image is restored and painted, and then the search
            // restarts.
            this.btnRetry.BackgroundImage = IL.GetBitmap(_imagePathBase + RetryButtonDownImage);
            Application.DoEvents();
            System.Threading.Thread.Sleep(100);
            btnRetry.BackgroundImage = IL.GetBitmap(_imagePathBase + RetryButtonUpImage);
            Application.DoEvents();

            StartFullSecurityChecking();
        }

        private void btnRetry_MouseDown(object sender, MouseEventArgs e)
        {
            btnRetry.BackgroundImage = IL.GetBitmap(_imagePathBase + RetryButtonDownImage);
        }

        private void btnRetry_MouseUp(object sender, MouseEventArgs e)
        {
            // Sleeping 100 ms on the UI thread keeps the pressed image visible briefly; Click then
            // fires and restarts the search.
            System.Threading.Thread.Sleep(100);
            btnRetry.BackgroundImage = IL.GetBitmap(_imagePathBase + RetryButtonUpImage);
        }

        #endregion

        #region "Windows.Forms overrides"


        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {

            // Masking with KeyCode drops the modifier bits, so Enter with any modifier held is
            // still handled as Enter.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Enter:
                    HandleEnterPressed();
                    break;
                case Keys.Z:

                    if ((keyData & Keys.Control) == Keys.Control)
                    {
                        // Ctrl+Z ends the process with exit code 1; Environment.Exit stops it even
                        // if a message loop or a foreground thread would keep it running.
                        Application.Exit();
                        System.Environment.Exit(1);
                    }
                    break;

            }
            // Every other key, and Enter after it is handled, still goes to the base
            // implementation.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region  Designer generated Form initialization code

        private IContainer components;
        private Button btnRetry;
        private RichTextBox txtInstructions;
        private Panel pnlTextContainer;

        /// <summary>
        /// The form is sized to the full bounds of its screen, maximised and borderless. btnRetry
        /// is added after the panel, so docking lays it out first along the bottom and the Fill
        /// panel takes the rest. txtInstructions is read-only and disabled, so its text cannot be
        /// edited or focused.
        /// </summary>
        private void InitializeComponent()
        {
            btnRetry = new System.Windows.Forms.Button();
            txtInstructions = new System.Windows.Forms.RichTextBox();
            pnlTextContainer = new System.Windows.Forms.Panel();
            pnlTextContainer.SuspendLayout();
            SuspendLayout();
            // 
            // btnRetry
            // 
            btnRetry.BackColor = System.Drawing.Color.Silver;
            btnRetry.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            btnRetry.Dock = System.Windows.Forms.DockStyle.Bottom;
            btnRetry.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnRetry.Font = new Font("Arial", 14, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btnRetry.Location = new System.Drawing.Point(0, 538);
            btnRetry.Margin = new System.Windows.Forms.Padding(0);
            btnRetry.Name = "btnRetry";
            btnRetry.Size = new System.Drawing.Size(800, 62);
            btnRetry.TabIndex = 3;
            btnRetry.Text = LT.Get("Retry Security Checks");
            btnRetry.UseVisualStyleBackColor = false;
            btnRetry.Click += new EventHandler(btnRetry_Click);
            btnRetry.MouseDown += new MouseEventHandler(btnRetry_MouseDown);
            btnRetry.MouseUp += new MouseEventHandler(btnRetry_MouseUp);
            // 
            // txtInstructions
            // 
            txtInstructions.BackColor = System.Drawing.Color.Gainsboro;
            txtInstructions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtInstructions.ReadOnly = true;
            txtInstructions.Dock = System.Windows.Forms.DockStyle.Fill;
            txtInstructions.Enabled = false;
            txtInstructions.Font = new Font("Arial", 14, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            txtInstructions.Location = new System.Drawing.Point(10, 10);
            txtInstructions.Name = "txtInstructions";
            txtInstructions.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            txtInstructions.Size = new System.Drawing.Size(780, 518);
            txtInstructions.TabIndex = 4;
            txtInstructions.Text = "";
            // 
            // pnlTextContainer
            // 
            pnlTextContainer.BackColor = System.Drawing.Color.Gainsboro;
            pnlTextContainer.Controls.Add(txtInstructions);
            pnlTextContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlTextContainer.Location = new System.Drawing.Point(0, 0);
            pnlTextContainer.Name = "pnlTextContainer";
            pnlTextContainer.Padding = new System.Windows.Forms.Padding(10);
            pnlTextContainer.Size = new System.Drawing.Size(800, 538);
            pnlTextContainer.TabIndex = 6;
            // 
            // SecurityCheckFailureForm
            // 
            Rectangle workingArea = Screen.FromControl(this).Bounds;
            this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultLocation;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlText;
            this.ClientSize = new System.Drawing.Size(workingArea.Width, workingArea.Height);
            this.ControlBox = false;
            this.Controls.Add(this.pnlTextContainer);
            this.Controls.Add(this.btnRetry);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SecurityCheckFailureForm";
            this.Text = "SecurityCheckFailureForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            pnlTextContainer.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion


    }
}
