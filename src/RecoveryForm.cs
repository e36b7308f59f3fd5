/*
 * Shows a borderless, full-screen recovery screen after a failed startup, with buttons to retry,
 * to delete every folder named "Current" under the data share, or to delete the whole data share.
 * A one-second timer counts down from the configured auto-retry value and closes the form at zero.
 * Retrying or pressing either delete button stops the countdown through DeleteTimer. A message
 * filter added for the whole application sends each Down-arrow press to OnKeyDown, which moves a
 * colour highlight through the visible buttons. The constructor adds that filter and Dispose
 * removes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite
{
    /// <summary>
    /// Sits in the application message loop and hands Down-arrow presses to the form.
    /// </summary>
    public class RecoveryFormMessageFilter : IMessageFilter
    {
        private RecoveryForm _form;
        internal RecoveryFormMessageFilter(RecoveryForm form)
        {
            _form = form;
        }

        public bool PreFilterMessage(ref Message m)
        {
            // Only key-down and key-up messages with WParam 40 are taken (a character message with
            // 40 is a typed '('); WM_KEYDOWN is then checked so that one press moves the selection
            // once.
            if (m.WParam.ToInt32() == (int)Keys.Down && (m.Msg == 0x0100 || m.Msg == 0x0101))
            {
                if (m.Msg == 0x0100) // WM_KEYDOWN = 0x0100
                {
                    _form.OnKeyDown();
                }
                // The down-arrow is swallowed for key-up too, so the focused control never sees it
                // and only this filter moves the selection.
                return true;
            }

            // Every other message goes on to its control unchanged.
            return false;
        }

    }


    public class RecoveryForm : Form
    {
        /// <summary>
        /// The highlighted button, whose BackColor and Tag hold the two colours that ToggleColors
        /// swaps.
        /// </summary>
        private Common.UI.NavTreeButton _currentButton;
        private Timer _timer;
        private RecoveryFormMessageFilter _messageFilter;
        /// <summary>
        /// Seconds left before the form closes itself; int.MaxValue marks a stopped countdown.
        /// </summary>
        private int _counter = Common.AppSettingsHelper.AutoRetryStartup;
        /// <summary>
        /// The translated title is kept so each tick can add the remaining seconds to it.
        /// </summary>
        private string _restartText = LT.Get("Retry Startup");

        public RecoveryForm()
        {
            InitializeComponent();

            _currentButton = btnRetryStartup;

            KeyPreview = true;

            // On this first call Tag is null, so Retry turns CornflowerBlue and its own colour is
            // kept in Tag.
            ToggleColors();
            SetRetryButtonText();

            _messageFilter = new RecoveryFormMessageFilter(this);
            // The filter serves the whole application, so Dispose must remove it or it keeps
            // calling into a closed form.
            Application.AddMessageFilter(_messageFilter);

            _timer = new Timer();
            _timer.Interval = 1000;
            _timer.Tick += new EventHandler(TimerTick);
            _timer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // With a setting of 3, the title reads "Retry Startup - 3", then 2, 1 and 0, and the
            // form closes on the third tick.
            _counter--;
            SetRetryButtonText();

            if (_counter <= 0)
            {
                DeleteTimer();
                Close();
            }
        }

        private void SetRetryButtonText()
        {
            // DeleteTimer sets this value, so a stopped countdown shows the plain title with no
            // number.
            if (_counter == int.MaxValue)
            {
                btnRetryStartup.Title = _restartText;
            }
            else
            {
                btnRetryStartup.Title = string.Format("{0} - {1}", _restartText, _counter);
            }
        }

        /// <summary>
        /// Removes the highlight, moves Retry to Current to All and back to Retry, skipping hidden
        /// buttons, then highlights the new one. Nothing here hides Retry, so the loop always ends.
        /// </summary>
        internal void OnKeyDown()
        {
            ToggleColors();

            do
            {
                if (_currentButton == btnRetryStartup)
                {
                    _currentButton = btnDeleteCurrentData;
                }
                else if (_currentButton == btnDeleteCurrentData)
                {
                    _currentButton = btnDeleteAllData;
                }
                else
                {
                    _currentButton = btnRetryStartup;
                }
            } while (!_currentButton.Visible);
                      
            _currentButton.Focus();

            ToggleColors();

            
        }

        /// <summary>
        /// Swaps BackColor with the colour kept in Tag, so a second call restores the first colour.
        /// </summary>
        private void ToggleColors()
        {
            if (_currentButton.Tag == null)
            {
                _currentButton.Tag = Color.CornflowerBlue;
            }

            Color newTag = _currentButton.BackColor;
            _currentButton.BackColor = (Color)_currentButton.Tag;
            _currentButton.Tag = newTag;
        }

        /// <summary>
        /// Uses the NSData_Share setting, or "NSData" if it is empty, and lets the share mapper
        /// resolve it to a local directory.
        /// </summary>
        private string GetDataSharePath()
        {
            string dataShare = System.Configuration.ConfigurationManager.AppSettings["NSData_Share"];
            if (string.IsNullOrEmpty(dataShare))
            {
                dataShare = "NSData";
            }
            return Toolkit.NetworkTools.NetworkShareMapper.GetLocalDirectory(dataShare);
        }

        private void btnDeleteAllData_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The countdown stops first so the form cannot close during the delete, and the
                // title loses its number.
                DeleteTimer();
                SetRetryButtonText();

                string dataSharePath = GetDataSharePath();
                // If there is no path or no folder, nothing needs deleting, and the buttons are
                // hidden as if the delete had worked.
                if (!string.IsNullOrEmpty(dataSharePath) && Directory.Exists(dataSharePath) && !DeleteRecursive(dataSharePath))
                {
                    // Something is left, so both delete buttons stay for another try.
                    return;
                }

                btnDeleteAllData.Enabled = false;
                btnDeleteAllData.Visible = false;
                btnDeleteCurrentData.Enabled = false;
                btnDeleteCurrentData.Visible = false;
                // Retry is the only button left, so the highlight moves to it.
                ToggleColors();
                _currentButton = btnRetryStartup;
                ToggleColors();
            }
            catch (Exception exc)
            {
                ExceptionManager.Publish(exc);
            }
        }

        private void btnDeleteCurrentData_Click(object sender, System.EventArgs e)
        {
            try
            {
                DeleteTimer();
                SetRetryButtonText();

                string dataSharePath = GetDataSharePath();
                if (!string.IsNullOrEmpty(dataSharePath) && Directory.Exists(dataSharePath))
                {
                    // This finds "Current" folders at any depth below the share.
                    string[] currentPaths = Directory.GetDirectories(dataSharePath, "Current", SearchOption.AllDirectories);
                    bool deleted = true;
                    foreach (string path in currentPaths)
                    {
                        // &= does not short-circuit, so each folder is still tried after an
                        // earlier one fails.
                        deleted &= DeleteRecursive(path);
                    }

                    // Something is left, so the button stays for another try.
                    if (!deleted)
                    {
                        return;
                    }
                }

                btnDeleteCurrentData.Enabled = false;
                btnDeleteCurrentData.Visible = false;
                ToggleColors();
                // Delete All stays visible, so the highlight moves to it.
                _currentButton = btnDeleteAllData;
                ToggleColors();
            }
            catch (Exception exc)
            {
                ExceptionManager.Publish(exc);
            }
        }

        /// <summary>
        /// Deletes the files, then the subfolders, then the folder itself. It carries on past each
        /// failure and returns false if any step threw. Directory.Delete fails on a folder that is
        /// not empty, so anything left in a child shows up as a failure of this folder.
        /// </summary>
        private bool DeleteRecursive(string path)
        {
            bool deleteFailed = false;
            // Listing is not inside a try, so an unreadable folder throws to the click handler,
            // which publishes the error.
            string[] files = Directory.GetFiles(path);
            for (int i = 0; i < files.Length; i++)
            {
                try
                {
                    File.Delete(files[i]);
                }
                catch (Exception)
                {
                    deleteFailed = true;
                }
            }

            string[] directories = Directory.GetDirectories(path);
            for (int i = 0; i < directories.Length; i++)
            {
                try
                {
                    DeleteRecursive(directories[i]);
                }
                catch (Exception)
                {
                    deleteFailed = true;
                }
            }

            try
            {
                Directory.Delete(path);
            }
            catch (Exception)
            {
                deleteFailed = true;
            }

            return !deleteFailed;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Centres the table; with a width of 800 and a table width of 459, Left becomes 170.
            tblLayoutTable.Left = (Width - tblLayoutTable.Width) / 2;
            tblLayoutTable.Top = (Height - tblLayoutTable.Height) / 2;
        }

        private void RecoveryForm_Load(object sender, EventArgs e)
        {
            tblLayoutTable.Left = (Width - tblLayoutTable.Width) / 2;
            tblLayoutTable.Top = (Height - tblLayoutTable.Height) / 2;
        }

        private void RetryStartup_Click(object sender, EventArgs e)
        {
            DeleteTimer();
            Close();
        }

        private void DeleteTimer()
        {
            if (_timer != null)
            {
                _counter = int.MaxValue;

                _timer.Stop();
                _timer.Tick -= new EventHandler(TimerTick);
                _timer.Dispose();
                _timer = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // However the form goes, the countdown and the Down-arrow filter go with it.
            if (disposing)
            {
                DeleteTimer();
                Application.RemoveMessageFilter(_messageFilter);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a table with one column and five rows: the label in row 0 and the Retry, Current
        /// and All buttons in rows 1 to 3. The form is black and borderless, placed at 0,0 and
        /// sized to the full bounds of the screen it is on.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDeleteCurrentData = new Torrimex.Navsuite.Common.UI.NavTreeButton();
            this.btnDeleteAllData = new Torrimex.Navsuite.Common.UI.NavTreeButton();
            this.btnRetryStartup = new Torrimex.Navsuite.Common.UI.NavTreeButton();
            this.lblStartupFailed = new System.Windows.Forms.Label();
            this.tblLayoutTable = new System.Windows.Forms.TableLayoutPanel();

            this.tblLayoutTable.SuspendLayout();
            this.SuspendLayout();

            this.btnDeleteCurrentData.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDeleteCurrentData.Location = new System.Drawing.Point(3, 106);
            this.btnDeleteCurrentData.Name = "btnDeleteCurrentData";
            this.btnDeleteCurrentData.Size = new System.Drawing.Size(453, 50);
            this.btnDeleteCurrentData.TabIndex = 2;
            this.btnDeleteCurrentData.Title = LT.Get("Delete Settings Data");
            this.btnDeleteCurrentData.ButtonClicked += new System.EventHandler(this.btnDeleteCurrentData_Click);
            // 
            // btnDeleteAllData
            // 
            this.btnDeleteAllData.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDeleteAllData.Location = new System.Drawing.Point(3, 162);
            this.btnDeleteAllData.Name = "btnDeleteAllData";
            this.btnDeleteAllData.Size = new System.Drawing.Size(453, 50);
            this.btnDeleteAllData.TabIndex = 1;
            this.btnDeleteAllData.Title = LT.Get("Delete Settings, Routes, Tracks And Waypoints Data");
            this.btnDeleteAllData.ButtonClicked += new System.EventHandler(this.btnDeleteAllData_Click);
            // 
            // btnRetryStartup
            // 
            this.btnRetryStartup.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRetryStartup.Location = new System.Drawing.Point(3, 50);
            this.btnRetryStartup.Name = "btnRetryStartup";
            this.btnRetryStartup.Size = new System.Drawing.Size(453, 50);
            this.btnRetryStartup.TabIndex = 3;
            this.btnRetryStartup.ButtonClicked += new System.EventHandler(this.RetryStartup_Click);
            this.lblStartupFailed.AutoSize = true;
            this.lblStartupFailed.BackColor = System.Drawing.Color.Black;
            this.lblStartupFailed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStartupFailed.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartupFailed.ForeColor = System.Drawing.Color.White;
            this.lblStartupFailed.Location = new System.Drawing.Point(3, 0);
            this.lblStartupFailed.Name = "lblStartupFailed";
            this.lblStartupFailed.Size = new System.Drawing.Size(453, 47);
            this.lblStartupFailed.TabIndex = 4;
            this.lblStartupFailed.Text = LT.Get("Startup Failed");
            this.lblStartupFailed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tblLayoutTable
            // 
            this.tblLayoutTable.ColumnCount = 1;
            this.tblLayoutTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutTable.Controls.Add(this.btnRetryStartup, 0, 1);
            this.tblLayoutTable.Controls.Add(this.btnDeleteCurrentData, 0, 2);
            this.tblLayoutTable.Controls.Add(this.btnDeleteAllData, 0, 3);
            this.tblLayoutTable.Controls.Add(this.lblStartupFailed, 0, 0);
            this.tblLayoutTable.Location = new System.Drawing.Point(35, 327);
            this.tblLayoutTable.Name = "tblLayoutTable";
            this.tblLayoutTable.RowCount = 5;
            this.tblLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblLayoutTable.Size = new System.Drawing.Size(459, 215);
            this.tblLayoutTable.TabIndex = 5;

            System.Drawing.Rectangle r = Screen.FromControl(this).Bounds;
            this.StartPosition = FormStartPosition.WindowsDefaultLocation;
            this.Location = new Point(0, 0);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(r.Width, r.Height);
            this.Controls.Add(this.tblLayoutTable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RecoveryForm";
            this.Padding = new System.Windows.Forms.Padding(50, 150, 50, 50);
            this.Text = "RecoveryForm";
            this.Load += new System.EventHandler(this.RecoveryForm_Load);

            this.tblLayoutTable.ResumeLayout(false);
            this.tblLayoutTable.PerformLayout();
            this.ResumeLayout(false);
            
        }

        private System.ComponentModel.IContainer components = null;
        private Common.UI.NavTreeButton btnDeleteAllData;
        private Torrimex.Navsuite.Common.UI.NavTreeButton btnDeleteCurrentData;
        private Torrimex.Navsuite.Common.UI.NavTreeButton btnRetryStartup;
        private System.Windows.Forms.Label lblStartupFailed;
        private System.Windows.Forms.TableLayoutPanel tblLayoutTable;
    }
}
