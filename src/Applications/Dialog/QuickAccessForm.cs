/*
 * Shows a borderless pop-up of three page buttons for one page group (chart, radar or echo), and
 * closes it after three seconds without a selection change. The constructor stacks three buttons
 * vertically. SetBtnSpecifics fills their names, captions and icons from the page title table and
 * the icon array, and a FocusManager with a vertical policy tracks which button has focus. Setting
 * CurrentSelection wraps the index into range, focuses that button and restarts the timeout.
 * Setting KeySeq swaps the group in place. Cancel restores the opening group and selection before
 * closing, so callers reading them afterwards see the original values.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.UI;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.Common.ImageLoader;

namespace Torrimex.Navsuite.Applications.Dialog
{
    public class QuickAccessForm : Form
    {
        /// <summary>
        /// The values 0 to 3 are also indexes into _titles and select the block of three icons used
        /// for each group; None maps to the "ERROR" title.
        /// </summary>
        enum KeySequence { Chart, Radar, Echo, None }
        private static string[] _titles = 
            new string[] {"CHART PAGES", "RADAR PAGES", "ECHO PAGES", "ERROR"};
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer _timeoutTimer;
        private System.Windows.Forms.Label _lblTitle;
        private System.Windows.Forms.GroupBox groupBox1;
        private ArrayList _buttonsList;
        private KeySequence _menuType = KeySequence.None;
        private int _currentSelection;
        private Theme _currentTheme;
        private FocusManager _FocusManager;

        /// <summary>
        /// The group and selection the form opened with, kept so Cancel can restore them.
        /// </summary>
        private KeySequence _firstMenuType;
        private int _firstSelection;


        public QuickAccessForm(int quickKeySequence, int selected, Theme currentTheme)
        {
            _firstSelection = _currentSelection = selected;

            _FocusManager = new FocusManager();
            _buttonsList = new ArrayList();

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            _currentTheme = currentTheme;

            _menuType = (KeySequence)quickKeySequence;
            _firstMenuType = _menuType;
            //
            // create some buttons /////////////////////////////////////////////
            //
            int y = 40;
            // Buttons are stacked 10 pixels apart starting at y = 40; with a button height of 60
            // they sit at 40, 110 and 180.
            for (int i = 0; i < 3; i++)
            {
                MultiButton btn = new MultiButton();

                btn.DomainData = "";

                btn.Visible = true;
                btn.State = Torrimex.Navsuite.Common.UI.ButtonState.Normal;

                btn.KeyNormalBackgroundImage = "DisplayDialogBtnDefaultActiveUp";
                btn.KeyMouseDownBackgroundImage = "DisplayDialogBtnDefaultActiveDown";
                btn.KeyMouseHoverBackgroundImage = "DisplayDialogBtnDefaultSelected";

                btn.KeyTextColorEnabled = "BtnTextColorDefaultActive";
                btn.KeyTextColorDisabled = "BtnTextColorDefaultInactive";

                btn.KeyFontMain = "BtnTextFontMainDefault";
                btn.KeyFontValue = "BtnTextFontValueDefault";

                btn.CurrentTheme = this._currentTheme;
                btn.Size = _currentTheme.GetSize(ThemeSize.Alternate);
                btn.Location = new Point(12, y);

                groupBox1.Controls.Add(btn);
                _buttonsList.Add(btn);

                y += (btn.Height + 10);
            }

            SetBtnSpecifics(_menuType);

            _FocusManager.SetPolicy(new FocusPolicy1DVertical());
            // Focus moves among the three buttons in list order, top to bottom.
            _FocusManager.SetFocusableControls(true, _buttonsList[0], _buttonsList[1], _buttonsList[2]);


            // Setting CurrentSelection here, after the buttons and focus manager exist, focuses
            // the chosen button and starts the timeout timer.
            this.Visible = true;
            this.CurrentSelection = selected;

        }

        private void SetBtnSpecifics(KeySequence menuType)
        {
            _lblTitle.Text = _titles[(int)menuType];

            // Each group starts at a fixed page number: Chart 2, Radar 5, Echo 8. None falls back
            // to 0, which gives the keys Sim00 to Sim02.
            int firstPage = 0;
            switch (menuType)
            {
                case KeySequence.Chart:
                    firstPage = 2;
                    break;

                case KeySequence.Radar:
                    firstPage = 5;
                    break;

                case KeySequence.Echo:
                    firstPage = 8;
                    break;

                default:
                    break;
            }


            IDictionary pageTitles = PageDataController.Instance.GetPageTitles();

            Bitmap[] quickAccessBitmaps = PageIconController.GetPageIcons();

            for (int i = 0; i < 3; i++)
            {

                MultiButton btn = _buttonsList[i] as MultiButton;

                StringBuilder sb = new StringBuilder("Sim");
                // Two digit key, e.g. firstPage 5 and i 2 give "Sim07"; a key missing from pageTitles
                // throws here.
                sb.Append((firstPage + i).ToString().PadLeft(2, '0'));
                string nameAndSplit = sb.ToString();

                btn.Name = nameAndSplit;
                // Only the text before the first '|' becomes the caption; for example, a title
                // "Route|Day" shows "Route".
                string[] splitTitles = pageTitles[nameAndSplit].ToString().Split('|');
                btn.Text = splitTitles[0]; 
                // Icons come in blocks of three per group. Radar (1) with i = 2 uses icon 5, and
                // None (3) needs icons 9 to 11.
                btn.AdditionalImage = quickAccessBitmaps[i + ((int)menuType) * 3];
                
           }
        }

        /// <summary>
        /// Each call restarts the timer, so the form stays open as long as the selection changes at
        /// least every three seconds.
        /// </summary>
        private void SelectCurrent()
        {
            MultiButton current = _buttonsList[_currentSelection] as MultiButton;
            current.Visible = true;
            _FocusManager.SetFocus(current);

            _timeoutTimer.Stop();
            _timeoutTimer.Start();
        }

        public void Cancel()
        {

            // The fields are written directly instead of through CurrentSelection and KeySeq. This
            // way the buttons are not refreshed and the timer is not restarted just before
            // closing.
            _currentSelection = this._firstSelection;
            _menuType = this._firstMenuType;
            this.Close();
        }

        #region Event Handlers
        private void _timeoutTimer_Tick(object sender, System.EventArgs e)
        {
            Close();
        }
        #endregion

        #region Properties
        public int CurrentSelection
        {
            get { return _currentSelection; }
            set
            {
                _currentSelection = value;
                // Wrapping is only one step. Any value at or past the count becomes 0 and any
                // negative value becomes the last index; for example, 3 and 7 both give 0, and -1
                // and -5 both give 2.
                if (_currentSelection >= _buttonsList.Count)
                    _currentSelection = 0;
                else if (_currentSelection < 0)
                    _currentSelection = _buttonsList.Count - 1;

                SelectCurrent();
            }
        }
        public int KeySeq
        {
            get
            {
                return (int)_menuType;
            }
            set
            {
                // Only a changed group rebuilds the buttons; the current selection and the timer
                // are left as they are.
                if (value != (int)_menuType)
                {
                    _menuType = (KeySequence)value;

                    SetBtnSpecifics(_menuType);
                   

                }
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // components owns _timeoutTimer, so this also disposes the timer.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #endregion

        /// <summary>
        /// The timer interval is 3000 ms. The group box and the form auto-size so they grow to fit
        /// the three buttons the constructor adds after this runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._timeoutTimer = new System.Windows.Forms.Timer(this.components);
            this._lblTitle = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _timeoutTimer
            // 
            this._timeoutTimer.Interval = 3000;
            this._timeoutTimer.Tick += new System.EventHandler(this._timeoutTimer_Tick);
            // 
            // _lblTitle
            // 
            this._lblTitle.AutoSize = true;
            this._lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this._lblTitle.Location = new System.Drawing.Point(6, 16);
            this._lblTitle.Name = "_lblTitle";
            this._lblTitle.Size = new System.Drawing.Size(127, 19);
            this._lblTitle.TabIndex = 3;
            this._lblTitle.Text = "CHART PAGES";
            this._lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBox1.Controls.Add(this._lblTitle);
            this.groupBox1.Location = new System.Drawing.Point(3, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(139, 51);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // QuickAccessForm
            // 
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(281, 293);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "QuickAccessForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
      
    }
}
