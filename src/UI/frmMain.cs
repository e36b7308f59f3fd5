#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;

using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.Applications.Dialog;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.AlarmUserInterface;
using Torrimex.Navsuite.ChannelManager;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.DeviceManagement;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.HardwareServiceInterface;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SharedUI;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.TraceLoggingFilters;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Toolkit.ExceptionManagement;
using Welmelio.OP30;
using Welmelio.Pegasus;
using Torrimex.Toolkit;
using ButtonState = Torrimex.Navsuite.Common.UI.ButtonState;

#endregion

namespace Torrimex.Navsuite.UI
{
    ///<summary>
    /// The main display window of the NavsuiteApp. Includes layout of the individual panes as well as tidying up panes and handling messages between them
    /// 
    /// </summary>
    public class frmMain : Form
    {
        #region Local Declarations

        private const byte SIMNET_GROUP_LOCAL = 0;

        internal delegate void KeypadClaimedDuringStartupDelegate(object sender, Welmelio.OP30.IOP30Device e);
        internal event KeypadClaimedDuringStartupDelegate KeypadClaimedDuringStartupEvent;

        private Panel _pnlAlarmIconBackground = new Panel();
        private static readonly frmMain _Instance;

        private BacklightForm _backlightForm;

        private Panel _pnlCPTopBackground;
        private QuickAccessForm _quickAccessForm;
        private QuickRestartForm _quickRestartForm;

        private AlarmUserInterfaceController _alarmUserInterfaceController;

        private ValueChangeController<float> _audioVolume;

        private MultiButton _btnMaxMin;

        private bool _Disposed;

        private TraceLogFilter _traceLogFilterKeypad = TraceLogFilters.SimNetKeypads;

        private Panel _pnlMenu = new Panel();

        private PaneContentManager _paneContentManager;

        private bool _quickAccessFormCancelled;

        private SimnetKeypadManager _simnetKeypadManager;

        private SoftKeyMenu _skmBottom;

        private SoftKeyMenu _skmTop;

        private SoftKeyMenu _skmSide;

        private int myWinMessageID;

        private int _bottomMenuHeight;

        private uint _currentlyClaimedKeypadController;
        private Theme _currentTheme;
        private bool _disableCursorShow;

        #endregion

        #region Implemted interfaces.

        #region Constructors

        /// <summary>
        /// Forces a static constructor, so that frmMain is not marked as beforefieldinit.
        /// </summary>
        static frmMain()
        {
            // Singleton Registry prevent the application being launched twice	
            SingletonRegistry.SetInstantiationState(MethodBase.GetCurrentMethod().DeclaringType,
                                                    InstantiationState.UnderInstantiation);
            // The private constructor runs inside the type initializer, between the two registry
            // calls, so the registry sees the type as under instantiation for the whole
            // construction and as instantiated only after it returns.
            _Instance = new frmMain();
            SingletonRegistry.SetInstantiationState(MethodBase.GetCurrentMethod().DeclaringType,
                                                    InstantiationState.Instantiated);
        }

        /// <summary>
        /// The strong-name demand is checked when the constructor is called; the key blob is an
        /// opaque public key and must stay byte for byte as it is.
        /// </summary>
        [StrongNameIdentityPermission(SecurityAction.Demand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001006F1F6A263BACCEBA23AA9400DDE9354FE7779BF2CB7B79813971BCD9A66FB23692ACA9BC3786937DBF9FAC296E6C407C4EB3B71DFD8703A10311512639EF1A18B557EC1D8E2984EDA208E4C0D41B8D779552CB4795B0958EDECE2F0969A297CA6DCEA5D1A3DB09FB9CCB0D044BBDA1654CCFFDEBF8EF5A0E0DDB57885F4394C0")]
        private frmMain()
        {
            InitializeComponent();

            NSPalette.SetUp();

            _currentTheme = ThemeController.Instance.CurrentTheme;

            ThemeController.Instance.ThemeChanged += Instance_ThemeChanged;

            _paneContentManager = new PaneContentManager(this);

            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            //Set the cursor
            string path = Path.Combine(AppSettingsHelper.NavsuiteStaticDataDirectory, "Cursors", "view.cur");
            Cursor = new Cursor(path);

            // Register the window message used by the shell to ask whether AutoPlay should be cancelled.
            myWinMessageID = frmMain.RegisterWindowMessage("QueryCancelAutoPlay");

            TraceLogFilter filter = TraceLogFilter.Default;
            filter.WriteLine("Subscribing to NewOP30Found");
            _simnetKeypadManager = SimnetKeypadManager.Instance;
            _simnetKeypadManager.KeypadManager.NewOP30Found += KeypadManager_NewOP30Found;
            _simnetKeypadManager.KeypadManager.OP30Changed += KeypadManager_NewOP30Found;

            // The auto data source selection operates in the background and has the ability to take over 
            // the NMEA2K GPS data source. The operation is time consuming and blocks other communication
            // to the chart module (deadlock), so a progress indictaor is required.
            _simnetKeypadManager.DataSourcesAutoSourceSelectionStarted += HandleDataSourceSelectionStarted;
            _simnetKeypadManager.DatasourcesAutoSelectionProgress += HandleDataSourceSelectionProgress;
            _simnetKeypadManager.DatasourcesAutoSourceSelectionCompleted += HandleDataSourceSelectionCompleted;
        }

        #endregion

        internal static frmMain Instance
        {
            [DebuggerStepThrough]
            get { return _Instance; }
        }

        internal int GetNumberOfControls()
        {
            return Controls.Count;
        }

        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls do nothing, so the registry is marked
            // disposed only once and the base class is disposed only once.
            if (!_Disposed)
            {
                SingletonRegistry.SetInstantiationState(MethodBase.GetCurrentMethod().DeclaringType,
                                                        InstantiationState.Disposed);
                _Disposed = true;
                base.Dispose(disposing);
            }
        }

        [DllImport("User32.dll")]
        public static extern int RegisterWindowMessage(string lpString);

        void KeypadManager_NewOP30Found(object sender, OP30EventArgs args)
        {
            // Keypad events arrive off the UI thread, so handling is marshalled onto the GUI
            // thread before any form state is touched; both NewOP30Found and OP30Changed end up
            // here.
            SingletonApplicationContext.Invoke(new OP30ChangeDelegate(KeypadManager_OP30Changed_OnGUI), false, new object[] {sender, args});
        }

        void KeypadManager_OP30Changed_OnGUI(object sender, OP30EventArgs e)
        {
            // When the setting says to ignore keypads, no keypad is ever claimed and nothing is
            // logged.
            if (AppSettingsHelper.IgnoreOP30) return;

            try
            {
                if (StartUpEvents.Instance.WaitingForKeypad)
                {
                    SimnetKeypadManager simnet = SimnetKeypadManager.Instance;

                    // Both settings are cast with unboxing casts, so a missing or differently
                    // typed value throws and is published by the catch below rather than claiming
                    // the keypad.
                    uint deviceMaster = (uint) simnet.GetSettingFromKeypad(e.OP30, "MasterId");
                    uint localId = PegasusInterface.Instance.Nmea2000UniqueId;

                    // Keypads on the SimNet bus may appear to be claimed if they
                    // are remote or inactive.  To cater for this, we check the MasterId
                    // for the local ID and we check to see if anyone has claimed the keypad.
                    if (deviceMaster == localId || !(bool) simnet.GetSettingFromKeypad(e.OP30, "Claimed"))
                    {
                        // The claim comes before the startup event so that handlers of the event
                        // already see this display written as the keypad's master.
                        ClaimKeypad(e.OP30);

                        OnKeypadClaimedDuringStartup(e.OP30);
                    }
                }
                else
                {
                    _traceLogFilterKeypad.WriteLine(TraceLevel.Verbose, "Keypad changed event in frmMain. Keypad ID: " +
                                                                        SimnetKeypadManager.Instance.GetSettingFromKeypad(e.OP30, "Nmea2000UniqueId"));
                }
            }
            catch (Exception ex)
            {
                // Failures are published and swallowed so a bad keypad reply cannot break the GUI
                // message loop.
                ExceptionManager.Publish(ex);
            }
        }

        private void OnKeypadClaimedDuringStartup(IOP30Device e)
        {
            // The handler list is read twice; removing the last subscriber between the check and
            // the call would give a null call, which is only safe while all access stays on the
            // GUI thread.
            if (KeypadClaimedDuringStartupEvent != null)
                KeypadClaimedDuringStartupEvent(this, e);
        }

        #region Public read-only interface

        /// <summary>
        /// The pane content manager of the form.
        /// </summary>
        internal PaneContentManager PaneContentManager
        {
            get { return _paneContentManager; }
        }

        internal uint CurrentlyClaimedKeypadController
        {
            set { _currentlyClaimedKeypadController = value; }
        }

        internal SoftKeyMenu SideMenu
        {
            get { return _skmSide; }
            set { _skmSide = value; }
        }

        internal Panel MenuPanel
        {
            get { return _pnlMenu; }
            set { _pnlMenu = value; }
        }

        internal bool DisableCursorShow
        {
            get { return _disableCursorShow; }
            set { _disableCursorShow = value; }
        }

        internal Size DisplayArea
        {
            get
            {
                Size size = new Size(0, 0);

                if (ThemeController.TopMenuShouldBeVisible)
                {
                    // Worked example: with an 800 by 600 client area, a 60 pixel top menu and a 40
                    // pixel bottom menu, the usable height is 600 - 60 - 40 = 500.
                    size.Height = ClientSize.Height - _skmTop.Height - _bottomMenuHeight;
                }
                else
                {
                    size.Height = ClientSize.Height - _bottomMenuHeight;
                }

                if (_pnlMenu.Visible)
                {
                    // Worked example: an 800 pixel wide client with a visible 200 pixel right menu
                    // gives 600 pixels of pane width; a hidden menu gives the full 800.
                    size.Width = ClientSize.Width - _pnlMenu.Width;
                }
                else
                {
                    size.Width = ClientSize.Width;
                }

                return size;
            }
        }

        //This is required to set the Navigator Rudder Flag in the correct 
        //location as it depends on the TopMenuHeight.
        internal int TopMenuHeight
        {
            get
            {
                if (ThemeController.TopMenuShouldBeVisible)
                    return _currentTheme.GetSize(ThemeSize.TopSoftKeyMenuWindowUsableSize).Height;
                return 0;
            }
        }

        internal Theme CurrentTheme
        {
            get { return _currentTheme; }
            set
            {
                _currentTheme = value;
                // Setting the theme always repaints the menus, even when the same theme is
                // assigned again.
                ApplyTheme();
            }
        }

        internal string ActivePaneName
        {
            get
            {
                return _paneContentManager.ActivePane.Name;
            }
        }

        #endregion

        #region ICP methods.

        /// <summary>
        /// Applies the current theme to the form and its menus.
        /// </summary>  
        private void ApplyTheme()
        {
            _pnlMenu.BackgroundImage = _currentTheme.GetImage("RightMenuBkg");

            SetTopMenuImages();
            SetMaxMinButtonTheme();

            this.BackColor = _currentTheme.GetColor("PaneInactiveBorderColor");

            // _skmTop is used without a null check, so ApplyTheme must not run before
            // SetupSoftKeyMenus has created the top menu; InitialiseForm keeps that order.
            _skmTop.CurrentTheme = _currentTheme;

            // The bottom menu exists only for the Nav50 product, so it is null on other products.
            if (_skmBottom != null)
            {
                _skmBottom.CurrentTheme = _currentTheme;
                _skmBottom.GetButton("btnFav1").ButtonTextEnabledColor = Color.Blue;
            }

            if (_alarmUserInterfaceController != null)
            {
                _alarmUserInterfaceController.CurrentTheme = _currentTheme;
            }
        }

        /// <summary>
        /// Shuts down the alarm user interface controller when the form is closing.
        /// </summary>
        /// <param name="sender">Not Used</param>
        /// <param name="e">Not Used</param>
        private void frmMain_Closing(object sender, CancelEventArgs e)
        {
            // Unhooking and shutting down the alarm controller on close stops beeper events from
            // reaching panes that are being torn down.
            ShutdownAlarmUIController();
        }

        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.R:
                        // Ctrl+R asks for a restart with the same flag as a resume from suspend.
                        AppRestarter.Instance.RequestApplicationRestart(true);
                        break;
                    case Keys.F:
                        // Diagnostic Code to assist in identifying MS when in SATCOM mode		
                        MasterStatusChangedEventArgs prMasterStatusEventArgs =
                            NodeStatusRegister.Instance.LastMasterStatusChangedEventArgs;
                        MasterStatusDialog.ShowMasterStatusDialog(prMasterStatusEventArgs, PaneContentManager);
                        break;
                    case Keys.Z:
                        // Ctrl+Z closes the main form, which ends the application's message loop.
                        Close();
                        break;
                    case Keys.T:
                        Process proc = Process.GetCurrentProcess();
                        string strResult = "";
                        foreach (ProcessThread thread in proc.Threads)
                        {
                            if (thread == null) continue; // Mono lists threads it cannot read as null
                            string res = String.Format("Thread ID {0} Total Time Used {1}\n", thread.Id,
                                                       thread.TotalProcessorTime);
                            TraceLogFilter.Default.WriteLine(res);
                            strResult += res;
                        }
                        MessageBox.Show("This has been written to the log file as well\n" + strResult);
                        break;
                    case Keys.G:
                        long totalMemory = GC.GetTotalMemory(false);
                        // The size is read before and after a forced full collection and finalizer
                        // pass, so the difference shows how much memory was collectable; the UI
                        // thread blocks for the whole collection.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        string Result = String.Format("Memory was {0} now it is {1}", totalMemory,
                                                      GC.GetTotalMemory(false));
                        TraceLogFilter.Default.WriteLine(Result);
                        MessageBox.Show(Result);
                        break;
                    case Keys.A:
                        // Every DLL in the startup folder is loaded to read its identity; files
                        // that cannot be loaded are skipped silently.
                        string[] Files = Directory.GetFiles(Application.StartupPath, "*.dll");
                        string strResult2 =
                            "Exe:" +
                            String.Join(",", Assembly.GetExecutingAssembly().FullName.Split(new[] {','}, 3), 0, 2) + "\n\n";
                        foreach (string sFile in Files)
                        {
                            Assembly assembly = null;
                            try
                            {
                                assembly = Assembly.LoadFile(sFile);
                            }
                            catch
                            {
                            }
                            if (assembly != null)
                            {
                                string[] nameParts = assembly.FullName.Split(new[] {','}, 3);
                                strResult2 += String.Join(",", nameParts, 0, 2) + "\n";
                            }
                        }
                        TraceLogFilter.Default.WriteLine(strResult2);
                        MessageBox.Show(strResult2);
                        break;
                    case Keys.C:
                        long totalMemory2 = GC.GetTotalMemory(false);
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        string Result2 = String.Format("Memory was {0} now it is {1}", totalMemory2,
                                                       GC.GetTotalMemory(false));
                        TraceLogFilter.Default.WriteLine(Result2);
                        break;
                    case Keys.D:
                        // Diagnoostic code to assist in identifying CommandQ problems.
                        // Note that this only a snapshot and effective for a short period and only contains information for the MASTER
                        if (NodeConfigHelper.Instance.IsMaster)
                        {
                            try
                            {
                                // The filter comes from settings; a malformed pattern throws
                                // ArgumentException, which is caught below and logged instead of
                                // shown.
                                Regex prChannelDumpFilter = new Regex(AppSettingsHelper.ChannelDumpFilter,
                                                                          RegexOptions.IgnoreCase);
                                string strMessage =
                                    ChannelManager.ChannelManager.Instance.GetSnapshot(prChannelDumpFilter);
                                TraceLogFilter.Default.WriteLine(strMessage);
                                _paneContentManager.ActivePane.ShowReport(strMessage, "Channels Snapshot");
                            }
                            catch (ArgumentException)
                            {
                                // The channel dump filter is an invalid regular expression.
                                TraceLogFilter.Default.WriteLine("Channel dump error: regex invalid `{0}`", AppSettingsHelper.ChannelDumpFilter);
                            }
                        }
                        else
                        {
                            TraceLogFilter.Default.WriteLine("Channel dump error: can only dump channel info on MASTER");
                        }
                        break;
                    case Keys.M:
                        if (AppSettingsHelper.ShowDiagnostics)
                        {
                            _paneContentManager.ActivePane.ShowTestValuesInputform();
                        }
                        break;
					case Keys.Q:
                        PaneBaseControl pane = _paneContentManager.ActivePane;
						TraceLogFilter.Default.WriteLine("Cursor={0} UIMode={1} OP30={2} StickyMenu={3} Pane={4} Dlg={5}",
						  CursorManager.Instance.CursorType,
						  SharedModuleManager.UIModeHandler.Mode,
						  Torrimex.Navsuite.UICanvas.OP30.OP30Mapping,
						  _paneContentManager.StickyMenu,
                          pane.GetType().Name,
						  pane.TopDialog);
						break;
                }

                // Every Ctrl combination is marked handled, including letters with no case above,
                // so no Ctrl key reaches the focused control.
                e.Handled = true;
            }
        }

        internal void ArrowKeyUp()
        {
            _paneContentManager.ActivePane.PanEventEnd();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // The alarm icon panel is replaced here with a fresh instance, so anything set on the
            // field-initialised panel before Load is lost; SetupFormLayout must style and add the
            // panel that exists after this point.
            this._pnlAlarmIconBackground = new System.Windows.Forms.Panel();

            _paneContentManager.DefaultPaneCursor = Cursor;
            // The default cursor is handed over before the initial state is set so panes created
            // by SetInitialState pick up this cursor.
            _paneContentManager.SetInitialState();

            _skmTop.Visible = ThemeController.TopMenuShouldBeVisible;

            // Only the Nav50 top menu is expected to carry a control button.
            if (AppSettingsHelper.Product == ProductCode.Nav50)
            {
                MultiButton btnControl = _skmTop.GetButton("btnControl");
                PaneBaseControl.SetControlButton(btnControl);
            }

            ThreadMonitor.StartThreadMonitor();
        }

        // Adding on Paned changed event, to adjust panes.

        private void _pnlRightMenu_VisibleChanged(object sender, EventArgs e)
        {
            ResizeDisplayArea();
        }

        internal void HookUpAppMenuVisibleChangeEvent()
        {
            // Adding the same handler twice would resize twice per change, so hook and unhook
            // calls must be paired.
            _pnlMenu.VisibleChanged += _pnlRightMenu_VisibleChanged;
        }

        internal void UnHookAppMenuVisibleChangeEvent()
        {
            _pnlMenu.VisibleChanged -= _pnlRightMenu_VisibleChanged;
        }

        private void ResizeDisplayArea()
        {
            if (_paneContentManager != null)
            {
                _paneContentManager.DisplayAreaSizeChanged();
            }
        }

        private void SetMaxMinButtonTheme()
        {
            if (_btnMaxMin == null)
            {
                return;
            }
            _btnMaxMin.NormalBackgroundImage = _currentTheme.GetImage("MaxMinBtnDefaultActiveUp");
            _btnMaxMin.MouseDownBackgroundImage = _currentTheme.GetImage("MaxMinBtnDefaultActiveDown");
            _btnMaxMin.MouseHoverBackgroundImage = _currentTheme.GetImage("MaxMinBtnDefaultSelected");
            _btnMaxMin.ButtonTextEnabledColor = _currentTheme.GetColor("BtnTextColorDefaultActive");
            _btnMaxMin.ButtonTextDisabledColor = _currentTheme.GetColor("BtnTextColorDefaultInactive");
            _btnMaxMin.ButtonTextOverrideFont = _currentTheme.GetFont("BtnTextFontMainDefault");
        }

        private ArrayList GetTopMenuDelegates()
        {
            ArrayList delegateArray = new ArrayList();
            // The delegates are passed in this order to build the top menu, which presumably maps
            // them to its buttons by position, so do not reorder them.
            delegateArray.Add(new MultiChangedEventHandler(btnDisplay_StateChanged));
            delegateArray.Add(new MultiChangedEventHandler(btnZoomOut_StateChanged));
            delegateArray.Add(new MultiChangedEventHandler(btnZoomIn_StateChanged));
            delegateArray.Add(new MultiChangedEventHandler(btnShowBoat_StateChanged));
            delegateArray.Add(new MultiChangedEventHandler(btnMark_StateChanged));
            delegateArray.Add(new MultiChangedEventHandler(btnMOB_StateChanged));
            delegateArray.Add(new MultiChangedEventHandler(btnControl_StateChanged));
            // Volume and alarm handlers are added only for Nav50, matching the extra buttons that
            // product's top menu has.
            if (AppSettingsHelper.Product == ProductCode.Nav50)
            {
                delegateArray.Add(new MultiChangedEventHandler(btnVol_StateChanged));
                delegateArray.Add(new MultiChangedEventHandler(btnAlarms_StateChanged));
            }
            return delegateArray;
        }

        private ArrayList GetBottomMenuDelegates()
        {
            return new ArrayList(new[] {new MultiChangedEventHandler(BottomMenu_ButtonStateChanged)});
        }

        private void BottomMenu_ButtonStateChanged(object sender, MultiChangedEventArgs e)
        {
            // Layout is suspended so the alarm form hiding and the page switch produce one
            // relayout instead of several.
            SuspendLayout();
            HideAlarmLogForm();
            // The button's domain data is a '|' separated list, passed on as separate page
            // selector values.
            _paneContentManager.HandlePageSelectorButton(e.EventTemplate.DomainData.Split('|'));
            ResumeLayout();
        }

        //Event handler for minimixing and maximising the CP
        private void _btnMaxMin_StateChanged(object sender, MultiChangedEventArgs e)
        {
            _paneContentManager.ToggleActivePaneMaximized();
        }

        internal void SetMaxMinButtontext(string resourceKey)
        {
            if (_btnMaxMin == null)
            {
                return;
            }
            _btnMaxMin.Text = LT.Get(resourceKey);
        }

        private void btnDisplay_StateChanged(object sender, MultiChangedEventArgs e)
        {
            HideAlarmLogForm();
            _paneContentManager.HandleDisplayButtonStateChanged();
        }

        protected override void WndProc(ref Message m)
        {
            // Cancel AutoPlay requests sent by the shell.
            if (m.Msg == myWinMessageID)
            {
                // Returning 1 for the registered message tells the shell to cancel AutoPlay; the
                // message is answered here and never reaches the base handler.
                m.Result = new IntPtr(1);
                return;
            }

            switch (m.Msg)
            {
                case NativeMethods.WM_QUERYENDSESSION:
                    NavSuiteStartup.TraceLogFilter.WriteLine(TraceLevel.Verbose, "Received QUERYENDSESSION");
                    // The form closes itself on session end only when no monitor process is
                    // watching; otherwise closing is left to that process.
                    if (AppRestarter.Instance.AppMonitorProcess == null)
                    {
                        Close();
                    }
                    break;

                case NativeMethods.WM_POWERBROADCAST:
                    IntPtr wParam = m.WParam;
                    // Only the low 16 bits of wParam are used as the power event code.
                    var powerEvent = (WM_POWERBROADCAST_EVENTS) (ushort) wParam.ToInt32();
                    switch (powerEvent)
                    {
                        case WM_POWERBROADCAST_EVENTS.PBT_APMSUSPEND:
                        case WM_POWERBROADCAST_EVENTS.PBT_APMSTANDBY:
                            {
                                foreach (Form frm in Application.OpenForms)
                                {
                                    // Every open form is hidden on suspend or standby rather than
                                    // closed, so they stay alive until the restart requested on
                                    // resume.
                                    frm.Hide();
                                }
                                break;
                            }
                        case WM_POWERBROADCAST_EVENTS.PBT_APMRESUMECRITICAL:
                        case WM_POWERBROADCAST_EVENTS.PBT_APMRESUMESUSPEND:
                        case WM_POWERBROADCAST_EVENTS.PBT_APMRESUMESTANDBY:
                        case WM_POWERBROADCAST_EVENTS.PBT_APMRESUMEAUTOMATIC:
                            // Any resume restarts the application instead of trying to recover the
                            // interrupted state.
                            AppRestarter.Instance.RequestApplicationRestart(true);
                            break;
                    }
                    break;
            }
            // Every message except the AutoPlay query still reaches the base handler, including
            // the power and session messages handled above.
            base.WndProc(ref m);
        }

        private void frmMain_SizeChanged(object sender, EventArgs e)
        {
            DoSizeChange();
        }

        private void DoSizeChange()
        {
            if (_paneContentManager != null)
            {
                _paneContentManager.DisplayAreaSizeChanged();
            }
        }

        #endregion

        #region Button state handlers

        /// <summary>
        /// The attribute subscribes this method to alarm admin events through the event mediator,
        /// so it has no direct callers in this class.
        /// </summary>
        [EventHandler(typeof(AlarmAdminEventArgs), true)]
        private void ShowAlarmLogForm()
        {
            if (_alarmUserInterfaceController != null)
            {
                _alarmUserInterfaceController.ToggleLogForm(_paneContentManager.ActivePane);
            }
        }

        /// <summary>
        /// Handles the state change of the Alarms Button.
        /// Shows the Alarms Window / Hides the alarms Window depending on the current state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAlarms_StateChanged(object sender, MultiChangedEventArgs e)
        {
            _paneContentManager.HandleAlarmsButtonStateChanged();

            ShowAlarmLogForm();
        }

        [EventHandler(typeof(InstrumentAutoMinMaxEventArgs), true)]
        private void ToggleInstrumentMaxMin()
        {
            // This handler will be called also for all non CP themes, which do not use a max min button.
            if (_btnMaxMin.Visible)
            {
                _paneContentManager.ToggleActivePaneMaximized();
            }
        }

        internal void HideMaxMinButton()
        {
            if (_btnMaxMin == null)
            {
                return;
            }
            _btnMaxMin.Hide();
        }

        internal void ShowMaxMinButton()
        {
            if (_btnMaxMin == null)
            {
                return;
            }
            _btnMaxMin.Show();
        }

        private void ActivateNextPane()
        {
            _paneContentManager.ActivePane.CloseDialog();
            _paneContentManager.ActivateNextPane();

            // Unless the menu is sticky, switching panes leaves menu mode so the new pane starts
            // in pane mode.
            if (!_paneContentManager.StickyMenu && SharedModuleManager.UIModeHandler.Mode == UIMode.Menu)
            {
                SharedModuleManager.UIModeHandler.SetPaneModeAndNotify();
            }
        }

        /// <summary>
        /// Enables/Disables the Control Button
        /// </summary>
        /// <param name="enableButton">Whether the Button needs to be enabled/disabled.</param>
        internal void SetControlButtonState(bool enableButton)
        {
            // Here so that method has visibility to aceess all the frmMain components
            MultiButton btnControl = _skmTop.GetButton("btnControl");
            if (enableButton)
            {
                btnControl.State = ButtonState.Normal;
            }
            else
            {
                btnControl.State = ButtonState.Disabled;
            }
            btnControl.Invalidate();
        }

        /// <summary>
        /// Zoom Out/Decrease Button.
        /// Zooms Out the chart.
        /// </summary>
        /// <param name="sender">Zoom Out/Decrease Button frm MasterFormUI_3_1</param>
        /// <param name="e">Mainly to identify the state of the button.</param>
        private void btnZoomOut_StateChanged(object sender, MultiChangedEventArgs e)
        {
            HideAlarmLogForm();
            _paneContentManager.ActivePane.ZoomEvent(Keys.Subtract);
        }

        /// <summary>
        /// Zoom In/Increase Button.
        /// Zooms In the charts by a level.
        /// </summary>
        /// <param name="sender">Zoom In/Increase Button from MsterFormDot8_3_1</param>
        /// <param name="e">Mainly to identify the state of the button</param>
        private void btnZoomIn_StateChanged(object sender, MultiChangedEventArgs e)
        {
            HideAlarmLogForm();
            _paneContentManager.ActivePane.ZoomEvent(Keys.Add);
        }

        #endregion

        #region Audio Slider

        private void btnVol_ValueChangedSlide(object sender, ValueChangedEventArgs e)
        {
            // The slider value is truncated to a whole percent before it is stored, so 42.7
            // becomes 42.
            _audioVolume.Value = (int) e.NewValue;
            SystemAudio.VolumePercent = _audioVolume.Value;
        }

        private void btnVol_SliderCancelClicked(object sender, EventArgs e)
        {
            HandleVolChangeCancel();
        }

        private void btnVol_StateChanged(object sender, MultiChangedEventArgs e)
        {
            HandleVolButton();
        }

        #endregion

        #region Alarm User Interface

        /// <summary>
        /// Hides the alarm window if it is visible
        /// </summary>
        private void HideAlarmLogForm()
        {
            if (_alarmUserInterfaceController != null)
            {
                _alarmUserInterfaceController.CloseLogFormIfVisible();
            }
        }

        internal void InitialiseAlarmUIController()
        {
            // Creation is guarded so repeated calls keep one controller with one set of
            // subscriptions.
            if (_alarmUserInterfaceController == null)
            {
                TraceLogFilter.Default.WriteLine(TraceLevel.Warning, "Create Alarm UI Controller");
                _alarmUserInterfaceController = new AlarmUserInterfaceController(this);
                _alarmUserInterfaceController.LogFormLocation = _currentTheme.GetLocation(ThemeLocation.AlarmsVisualNotificationLocation);
                _alarmUserInterfaceController.ProcessingStart += _alarmUserInterfaceController_ProcessingStart;

                _alarmUserInterfaceController.DefaultCursor = Cursor;
                _alarmUserInterfaceController.CurrentTheme = _currentTheme;
                _alarmUserInterfaceController.UseCPGUI = AppSettingsHelper.AlarmManagerOn;
                // The controller gets the form's key handler so that the Ctrl shortcuts still work
                // while its windows have focus.
                _alarmUserInterfaceController.KeyDown = frmMain_KeyDown;

                _alarmUserInterfaceController.BeeperOff += _alarmUserInterfaceController_BeeperOff;
                _alarmUserInterfaceController.BeeperOn += _alarmUserInterfaceController_BeeperOn;

                // Start is called last, after every property and event is wired, so no early event
                // is missed.
                _alarmUserInterfaceController.Start();
            }
        }

        internal void ShutdownAlarmUIController()
        {
            if (_alarmUserInterfaceController != null)
            {
                _alarmUserInterfaceController.ProcessingStart -= _alarmUserInterfaceController_ProcessingStart;

                _alarmUserInterfaceController.BeeperOff -= _alarmUserInterfaceController_BeeperOff;
                _alarmUserInterfaceController.BeeperOn -= _alarmUserInterfaceController_BeeperOn;

                _alarmUserInterfaceController.ShutDown();
                TraceLogFilter.Default.WriteLine(TraceLevel.Warning, "Shutdown Alarm UI Controller");
                // Clearing the field lets a later InitialiseAlarmUIController build a fresh
                // controller.
                _alarmUserInterfaceController = null;
            }
        }

        private void _alarmUserInterfaceController_BeeperOn(object sender, EventArgs e)
        {
            // While the alarm beeper sounds, the active audio pane is muted; if no audio pane is
            // active, nothing is muted and nothing is restored.
            if (_paneContentManager.ActiveAudioPane != null)
            {
                _paneContentManager.ActiveAudioPane.SetMute(true);
            }
        }

        private void _alarmUserInterfaceController_BeeperOff(object sender, EventArgs e)
        {
            if (_paneContentManager.ActiveAudioPane != null)
            {
                _paneContentManager.ActiveAudioPane.SetMute(false);
            }
        }

        /// <summary>
        /// Handles the EventMediatorPublishableEvents.AlarmEventArgs argument from the event mediator.
        /// </summary>
        /// <param name="alarmEventID">Alarm Event Id no longer used</param>
        /// <param name="alarmID">Alarm Id</param>
        /// <param name="majorVisualNotification">Major visual notificitaion setting</param>
        /// <param name="minorVisualNotification">Minor visual notification setting</param>
        /// <param name="clearsAfterTimeout">Clears after timeout setting</param>
        /// <param name="timeOut">Timeout setting</param>
        /// <param name="alarmLevel">Alarm level</param>
        /// <param name="audible">Audible setting</param>
        /// <param name="state">Alarm state</param>
        /// <param name="message">Message</param>
        /// <param name="alarmValues">Alarm Values</param>
        /// <param name="alarmUnits">Alarm Units setting</param>
        /// <param name="userSettable">User settable setting</param>
        [EventHandler(typeof(AlarmEventArgs), true)]
        private void OnAlarmStateChange(
            Guid alarmEventID,
            string alarmID,
            AttributeSetting majorVisualNotification,
            AttributeSetting minorVisualNotification,
            AttributeSetting clearsAfterTimeout,
            int timeOut,
            AlarmLevel alarmLevel,
            Audible audible,
            State state,
            string message,
            string[] alarmValues,
            string alarmUnits,
            AttributeSetting userSettable)
        {
            // Menu mode is forced only for an enabled major notification turning on, and never
            // while the menu is already shown or the pane has an open dialog, so an alarm cannot
            // pull focus away from a dialog.
            if (majorVisualNotification == AttributeSetting.Enabled
                && state == State.On
                && !_paneContentManager.MenuVisible
                && !_paneContentManager.ActivePane.HasOpenDialogs
                )
            {
                SharedModuleManager.UIModeHandler.SetMenuModeAndNotify();
            }

            // The alarm UI controller exists only between InitialiseAlarmUIController and
            // ShutdownAlarmUIController; alarms outside that window still switch the mode but are
            // not shown.
            if (_alarmUserInterfaceController != null)
            {
                _alarmUserInterfaceController.DoAlarmStateChange(alarmID, majorVisualNotification,
                                                                 minorVisualNotification,
                                                                 clearsAfterTimeout, timeOut, alarmLevel, audible, state,
                                                                 message, alarmValues, alarmUnits,
                                                                 userSettable);
            }
        }

        #endregion

        /// <summary>
        /// Displays the whole chart so that boat is in the center of the visible chart area
        /// </summary>
        /// <param name="sender">Boat Button from MasterFormUI_3_1</param>
        /// <param name="e">Mainly to identify the state of the button</param>
        private void btnShowBoat_StateChanged(object sender, MultiChangedEventArgs e)
        {
            _paneContentManager.ShowBoat();
        }

        private void btnMark_StateChanged(object sender, MultiChangedEventArgs e)
        {
            _paneContentManager.NotifyEventMark();
        }

        private void btnMOB_StateChanged(object sender, MultiChangedEventArgs e)
        {
            _paneContentManager.InitiateMOB();
        }

        #region KeyboardHandling

        /// <summary>
        /// Handle the Tick Key Press.
        /// </summary>
        internal void HandleTickKey()
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "Tick Key");

            // Tick has a fixed order of precedence: an open quick restart prompt confirms a
            // restart, then the backlight form saves, then a visible quick access form closes,
            // then the alarm panel, and only then the pane.
            if (_quickRestartForm != null)
            {
                AppRestarter.Instance.RequestApplicationRestart(false);
                return;
            }

            if (_backlightForm != null)
            {
                _backlightForm.Save();
                return;
            }

            if (_quickAccessForm != null)
            {
                // Closing the quick access form without the cancel flag makes its closed handler
                // select the highlighted page.
                if (_quickAccessForm.Visible)
                {
                    _quickAccessForm.Close();
                    return;
                }
            }

            if (!HandleAlarmControlForm(false))
            {
                _paneContentManager.HandleTickKey();
            }
        }

        /// <summary>
        /// Handle the X Key Press.
        /// </summary>
        internal void HandleCrossKey()
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "Cross Key");

            if (_quickRestartForm != null)
            {
                // The restart prompt is dropped here only; after a tick it stays set because the
                // application restarts.
                _quickRestartForm.Close();
                _quickRestartForm = null;
                return;
            }

            if (_backlightForm != null)
            {
                _backlightForm.Cancel();
                return;
            }

            if (_quickAccessForm != null)
            {
                // The flag is set before Cancel so the closed handler knows not to select a page.
                _quickAccessFormCancelled = true;
                _quickAccessForm.Cancel();
                return;
            }

            if (!HandleAlarmControlForm(true))
            {
                _paneContentManager.HandleCrossKey();
            }
        }

        private static bool HandleAlarmControlForm(bool cross)
        {
            AlarmControlPanelForm alarmControlPanelForm =
                (Application.OpenForms["AlarmControlPanelForm"] as AlarmControlPanelForm);
            // Only a visible alarm control panel takes the key; otherwise the caller passes it to
            // the pane.
            if (alarmControlPanelForm != null && alarmControlPanelForm.Visible)
            {
                try
                {
                    if (cross)
                        alarmControlPanelForm.HandleCrossKey();
                    else
                        alarmControlPanelForm.HandleTickKey();
                }
                catch (Exception exc)
                {
                    ExceptionManager.Publish(exc);
                }
                finally
                {
                    // The panel is hidden once no alarms remain, even when its key handler threw.
                    if (!alarmControlPanelForm.HasAlarms)
                    {
                        alarmControlPanelForm.Hide();
                    }
                }

                return true;
            }
            return false;
        }

        private void ClaimKeypad(IOP30Device prKeypad)
        {
            SimnetKeypadManager simnet = SimnetKeypadManager.Instance;

            uint theClaimantPeggyID = (uint) simnet.GetSettingFromKeypad(prKeypad, "Nmea2000UniqueId");
            // The keypad's own unique ID is recorded as the claimed controller; the keypad's
            // MasterId is set to this display's ID below.
            _currentlyClaimedKeypadController = theClaimantPeggyID;

            _traceLogFilterKeypad.WriteLine(TraceLevel.Info, "Claiming keypad: " + _currentlyClaimedKeypadController);

            // Both settings are written as strings; the group is the local group 0.
            simnet.ApplySettingToKeypad(prKeypad, "MasterId",
                PegasusInterface.Instance.Nmea2000UniqueId.ToString());
            simnet.ApplySettingToKeypad(prKeypad, "GroupId",
                SIMNET_GROUP_LOCAL.ToString());
        }

        /// <summary>
        /// Create a new Backlight form brightness slider.  Handle the zoom buttons for tuning the 
        /// backlight brightness.
        /// </summary>
        internal void HandleBacklightButton()
        {
            if (_quickAccessForm != null)
            {
                _quickAccessForm.Close();
            }
            if (_backlightForm == null)
            {
                // The backlight form is shown only when a backlight controller exists or backlight
                // debugging is switched on.
                if ((HardwareServiceHelper.CipController != null) || (AppSettingsHelper.DebugBacklight))
                {
                    _backlightForm = new BacklightForm();
                    _backlightForm.StartPosition = FormStartPosition.CenterScreen;
                    _backlightForm.FormClosed += BacklightFormClosed;
                    // ShowDialog blocks until the form closes; repeated presses while it is open
                    // reach Cycle instead of opening a second form.
                    _backlightForm.ShowDialog();
                }
            }
            else
            {
                _backlightForm.Cycle();
            }
        }

        private void BacklightFormClosed(object sender, FormClosedEventArgs e)
        {
            // The field is cleared on close so later tick, cross and zoom keys go back to the
            // pane.
            _backlightForm.Dispose();
            _backlightForm = null;
            SharedModuleManager.UIModeHandler.NotifyMode();
        }

        /// <summary>
        /// Activates the display (pages) button.
        /// </summary>
        internal void HandleDisplayButton()
        {
            MultiButton btnDisplay = _skmTop.GetButton("btnDisplay");
            if (btnDisplay != null)
            {
                TraceLogFilter.Default.WriteLine(TraceLevel.Info, "PAGES button activated");
                btnDisplay.ActivateButton();
            }
        }

        private void btnControl_StateChanged(object sender, MultiChangedEventArgs e)
        {
            HandleControlButton();
        }

        /// <summary>
        /// Shows either the control panel and page selector or the map preview panel and page selector.
        /// </summary>
        internal void HandleControlButton()
        {
            // On Nav50 the first press only opens the menu and makes it sticky; pane switching
            // happens on later presses once the menu is visible.
            if (AppSettingsHelper.Product == ProductCode.Nav50 && !_paneContentManager.MenuVisible)
            {
                _paneContentManager.StickyMenu = _paneContentManager.MenuVisible = true;
                return;
            }

            MultiButton btnControl = _skmTop.GetButton("btnControl");
            // A disabled control button ignores the press, as set by SetControlButtonState.
            if (btnControl.State == ButtonState.Normal)
            {
                HideAlarmLogForm();
                TraceLogFilter.Default.WriteLine(TraceLevel.Info, "WIN/Control button activated");
                ActivateNextPane();
            }
        }

        /// <summary>
        /// Create a new Quick Restart form and display it.
        /// </summary>
        internal void HandleQuickRestart()
        {
            // Each call creates a new restart form; one already shown is closed first, so cross
            // always has the only one to close.
            if (_quickRestartForm != null)
            {
                _quickRestartForm.Close();
            }
            _quickRestartForm = new QuickRestartForm();
            _quickRestartForm.StartPosition = FormStartPosition.CenterScreen;
            _quickRestartForm.Show();
        }

        /// <summary>
        /// Respond to the press of the Vessel Icon button.
        /// </summary>
        internal void HandleVesselButton()
        {
            HideAlarmLogForm();
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Vessel button activated");
            _paneContentManager.ShowBoat();
        }

        internal void HandleMOBButton()
        {
            HideAlarmLogForm();
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "MOB button activated");
            _paneContentManager.InitiateMOB();
        }

        internal void HandleEventMarkButton()
        {
            HideAlarmLogForm();
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Mark button activated");
            _paneContentManager.NotifyEventMark();
        }

        internal void HandleAlarmButton()
        {
            if (_alarmUserInterfaceController != null)
            {
                _alarmUserInterfaceController.ToggleLogForm(_paneContentManager.ActivePane);
            }
        }

        /// <summary>
        /// Show the volume adjust slider.
        /// </summary>
        internal void HandleVolButton()
        {
            if (AppSettingsHelper.Product == ProductCode.Nav50)
            {
                // Any existing side subpanel is removed first so the volume slider is the only one
                // shown.
                if (_skmSide.HasSubpanel)
                {
                    _skmSide.RemoveSubpanel();
                }
                PaneBaseControl currentPane = _paneContentManager.ActivePane;
                currentPane.CloseAllDialogs();
                if (_audioVolume == null)
                {
                    _audioVolume = new ValueChangeController<float>();
                }
                // Init records the current volume, so Cancel can restore it after live changes
                // from the slider.
                _audioVolume.Init(SystemAudio.VolumePercent);
                // The slider runs from 0 to 100 in steps of 1, matching the volume percent.
                NavSlider slider = new NavSlider(_audioVolume.Value, 0, 100, 0, 1, 1, 10, null, _currentTheme, false);
                slider.Title = LT.Get("Volume");
                slider.ValueChangedCloseSlider += slider_ValueChangedCloseSlider;
                slider.ValueChangedSlide += btnVol_ValueChangedSlide;
                slider.CancelClicked += btnVol_SliderCancelClicked;
                _skmSide.ShowSubpanel(slider);
            }
        }

        private void slider_ValueChangedCloseSlider(object sender, ValueChangedEventArgs e)
        {
            // Accept commits the value and returns it; the hardware volume is set again so it
            // matches what was committed.
            SystemAudio.VolumePercent = _audioVolume.Accept();
            _skmSide.RemoveSubpanel();
        }

        private void HandleVolChangeCancel()
        {
            // Cancel is ignored unless an adjustment is in progress.
            if (_audioVolume.IsActive)
            {
                SystemAudio.VolumePercent = _audioVolume.Cancel();
                _skmSide.RemoveSubpanel();
            }
        }

        internal bool HandleZoomButton(Keys keyCode)
        {
            // While the backlight form is open, zoom keys change brightness instead of zooming,
            // and other key codes are ignored.
            if (_backlightForm != null)
            {
                if (keyCode == Keys.Subtract)
                {
                    _backlightForm.Dec();
                }
                else if (keyCode == Keys.Add)
                {
                    _backlightForm.Inc();
                }
            }
            else
            {
                _paneContentManager.ActivePane.ZoomEvent(keyCode);
            }

            // The zoom key is always reported as handled.
            return true;
        }

        internal bool HandlePanButton(Keys keyCode)
        {
            return _paneContentManager.ActivePane.PanEvent(keyCode);
        }

        internal void HandleFocus(Keys keyCode)
        {
            // While quick access is open, up and down move its selection and other keys are
            // ignored.
            if (_quickAccessForm != null)
            {
                if (keyCode == Keys.Up)
                {
                    _quickAccessForm.CurrentSelection -= 1;
                }
                else if (keyCode == Keys.Down)
                {
                    _quickAccessForm.CurrentSelection += 1;
                }
            }
            else
            {
                _paneContentManager.FocusTransfer(keyCode);
            }
        }

        internal bool HandleKeyDefault(Keys keyCode)
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Other keyCode: {0}", keyCode);

            // The pane content manager gets the key first; the active pane sees it only if the
            // manager does not handle it.
            if (_paneContentManager.HandleOtherKey(keyCode))
            {
                return true;
            }

            return _paneContentManager.ActivePane.AppKey(keyCode);
        }

        #endregion

        void _alarmUserInterfaceController_ProcessingStart(object sender, EventArgs e)
        {
            // The flag is only set here and never cleared in this class.
            _disableCursorShow = true;
        }

        //This is for preventing using the cursor on the alarm window popping up the menu
        internal void HandleMenuButton()
        {
            // If the alarm warning cursor is showing, menu opens with the normal view cursor
            // instead of toggling the mode.
            if (CursorManager.Instance.CursorType == CursorType.AlarmWarning)
            {
                _paneContentManager.SetCursorType(CursorType.View);
                SharedModuleManager.UIModeHandler.SetMenuModeAndNotify();
            }
            else
            {
                if (_paneContentManager.ActivePane != null) SharedModuleManager.UIModeHandler.ToggleMode();
            }
        }

        internal static void HandlePowerButton()
        {
            // Only the master with power down all enabled broadcasts the power off; every other
            // case powers down just this unit.
            if (NodeConfigHelper.Instance.IsMaster && AppSettingsHelper.PowerDownAll)
            {
                EventMediatorFacade.Publish(new ApplicationManagementEventArgs(Common.Enumerations.AppManagementEvent.PowerOff));
            }
            else
            {
                // We can't rely on the command queue been available to publish this event, we can do it explicitly.
                NavSuiteStartup.Instance.PowerDown();
            }
        }

        internal void ShowPane(Common.Enumerations.ApplicationType applicationType)
        {
            _paneContentManager.ClosePaneDialogs();
            _paneContentManager.ShowPane(applicationType);
        }

        internal void HandleQuickAccess(QuickKeySequence quickKeySequence)
        {
            // Quick access pages are not used on Nav50.
            if (AppSettingsHelper.Product == ProductCode.Nav50)
            {
                return;
            }

            if (_backlightForm != null)
            {
                _backlightForm.Close();
            }

            if (_quickAccessForm == null)
            {
                // An unknown key sequence starts at the first page.
                int startPos = 0;
                switch (quickKeySequence)
                {
                    case QuickKeySequence.Chart:
                        startPos = _paneContentManager.CurrentQKChartPageIndex;
                        break;
                    case QuickKeySequence.Radar:
                        startPos = _paneContentManager.CurrentQKRadarPageIndex;
                        break;
                    case QuickKeySequence.Echo:
                        startPos = _paneContentManager.CurrentQKEchoPageIndex;
                        break;
                }
                _quickAccessForm = new QuickAccessForm((int) quickKeySequence, startPos, _currentTheme);
                _quickAccessForm.FormClosed += _quickAccessForm_FormClosed;
                _quickAccessForm.StartPosition = FormStartPosition.CenterScreen;
                // Visible is set false before Show so the form is positioned and topmost before it
                // first appears.
                _quickAccessForm.Visible = false;
                _quickAccessForm.TopMost = true;
                _quickAccessForm.Show();
            }
            else
            {
                // Pressing the same quick key again steps to the next page; a different key
                // switches sequence and starts from the first entry.
                if (quickKeySequence.Equals((QuickKeySequence) _quickAccessForm.KeySeq))
                {
                    _quickAccessForm.CurrentSelection += 1;
                }
                else
                {
                    _quickAccessForm.KeySeq = (int) quickKeySequence;
                    _quickAccessForm.CurrentSelection = 0;
                }
            }
        }

        private void _quickAccessForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_quickAccessFormCancelled)
            {
                _quickAccessFormCancelled = false;
            }
            else
            {
                // The closed form is still read here for its sequence and selection, so disposal
                // must stay after this call.
                PaneContentManager.SelectSpecificQKPage((QuickKeySequence) _quickAccessForm.KeySeq,
                    _quickAccessForm.CurrentSelection, true);
            }
            _quickAccessForm.Dispose();
            _quickAccessForm = null;
        }

        #region Auto Data Source Selection Progress

        private bool _dataSourceSelectionProgressEnabled;
        private ProgressBarForm _dataSourceSelectionProgressForm;

        internal void HandleDataSourceSelectionStarted(object sender, EventArgs args)
        {
            // Progress updates are accepted only between the started and completed events.
            _dataSourceSelectionProgressEnabled = true;

            if (_backlightForm != null)
            {
                _backlightForm.Close();
            }

            // The progress form is created once and then reused; the bar stays hidden until the
            // first progress report.
            if (_dataSourceSelectionProgressForm == null)
            {
                _dataSourceSelectionProgressForm = new ProgressBarForm();
                _dataSourceSelectionProgressForm.StartPosition = FormStartPosition.CenterScreen;
                _dataSourceSelectionProgressForm.Visible = true;
                _dataSourceSelectionProgressForm.TopMost = true;
                _dataSourceSelectionProgressForm.lblTitle.Text = LT.Get("Auto Data Source Selection");
                _dataSourceSelectionProgressForm.progressBar.Visible = false;

                _dataSourceSelectionProgressForm.Show();
            }
            // A form hidden by a previous completion is shown again for the next selection run.
            if (!_dataSourceSelectionProgressForm.Visible)
            {
                _dataSourceSelectionProgressForm.progressBar.Visible = false;
                _dataSourceSelectionProgressForm.Visible = true;
                _dataSourceSelectionProgressForm.TopMost = true;
                _dataSourceSelectionProgressForm.Show();
            }
        }

        internal void HandleDataSourceSelectionProgress(object sender, ProgressChangedEventArgs args)
        {
            if (_dataSourceSelectionProgressEnabled && (_dataSourceSelectionProgressForm != null))
            {
                _dataSourceSelectionProgressForm.progressBar.Visible = true;
                _dataSourceSelectionProgressForm.progressBar.Value = args.ProgressPercentage;
            }
        }

        void HandleDataSourceSelectionCompleted(object sender, EventArgs e)
        {
            // The form is hidden, not disposed, so the next selection run can reuse it.
            if (_dataSourceSelectionProgressForm != null)
            {
                _dataSourceSelectionProgressEnabled = false;
                _dataSourceSelectionProgressForm.progressBar.Visible = false;
                _dataSourceSelectionProgressForm.Visible = false;
                _dataSourceSelectionProgressForm.TopMost = false;
                _dataSourceSelectionProgressForm.Hide();
            }
        }

        #endregion

        #endregion

        #region Windows Designer Code

        /// <summary>
        /// This builds the form with default sizes only; the real layout is set later by
        /// InitialiseForm from the theme and settings.
        /// </summary>
        private void InitializeComponent()
        {
            // Place a black background in the control panel. This is needed because the bevel background image is transparent.
            ComponentResourceManager resources = new ComponentResourceManager(typeof (frmMain));
            _pnlCPTopBackground = new Panel();
            SuspendLayout();

            // 
            // _pnlCPTopBackground
            // 
            _pnlCPTopBackground.ForeColor = Color.Black;
            _pnlCPTopBackground.Location = new Point(0, 0);
            _pnlCPTopBackground.Name = "_pnlCPTopBackground";
            _pnlCPTopBackground.Size = new Size(200, 100);
            _pnlCPTopBackground.TabIndex = 0;

            // 
            // frmMain
            // 
            BackColor = Color.Black;
            ClientSize = new Size(800, 600);
            Cursor = Cursors.Default;
            ForeColor = Color.Black;
            FormBorderStyle = FormBorderStyle.None;
            Icon = ((Icon) (resources.GetObject("$this.Icon")));
            KeyPreview = true;
            Name = "frmMain";
            StartPosition = FormStartPosition.Manual;
            Text = "Navsuite";
            SizeChanged += frmMain_SizeChanged;
            Closing += frmMain_Closing;
            KeyDown += frmMain_KeyDown;
            Load += frmMain_Load;
            ResumeLayout(false);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            FocusManager focusManager = _paneContentManager.ActivePane.GetFocusManager();
            // The active pane's focus manager gets the key press first; base handling runs only
            // when there is none or it declines.
            if (null == focusManager || !focusManager.HandleKeyPress(e))   // if no localized handler, handle the event ourselves
                base.OnKeyPress(e);
        }

        #endregion

        internal void InitialiseForm()
        {
            SuspendLayout();
            // The soft key menus must exist before ApplyTheme, which uses _skmTop.
            SetupSoftKeyMenus();
            ApplyTheme();
            SetTopMenuImages();
            SetupFormLayout();
            ResumeLayout();
        }

        private void Instance_ThemeChanged(object sender, EventArgs e)
        {
            CurrentTheme = ThemeController.Instance.CurrentTheme;
        }

        private void SetTopMenuImages()
        {
            _pnlCPTopBackground.BackgroundImage = _currentTheme.GetImage("TopMenuBkg");
        }

        private void SetupFormLayout()
        {
            if (AppSettingsHelper.FormBorderStyle == FormBorderStyle.None)
            {
                // Without a border the form fills the screen; with one it uses a fixed 800 by 600
                // window.
                DisplayScreen.SetFormSizeToScreenSize(this);
            }
            else
            {
                Size = new Size(800, 600);
            }

            FormBorderStyle = AppSettingsHelper.FormBorderStyle;

            _btnMaxMin = new MultiButton(LT.Get("Maximise"));
            _btnMaxMin.Size = _currentTheme.GetSize(ThemeSize.MaxMinButtonSize);
            _btnMaxMin.Location = _currentTheme.GetLocation(ThemeLocation.MaxMinButtonLocation);
            _btnMaxMin.Name = "_btnMaxMin";
            _btnMaxMin.StateChanged += _btnMaxMin_StateChanged;
            FocusManager.SetGlobalControls(_btnMaxMin);

            // assign images for the button states
            SetMaxMinButtonTheme();

            // Alarm Icon Background
            _pnlAlarmIconBackground.Size = _currentTheme.GetSize(ThemeSize.AlarmIconBackgroundSize);
            _pnlAlarmIconBackground.BackColor = Color.Transparent;
            // The icon is scaled to the theme's panel size when the bitmap is made, so later panel
            // resizes do not rescale it.
            _pnlAlarmIconBackground.BackgroundImage = new Bitmap(
                Common.ImageLoader.IL.GetBitmap(
                AppSettingsHelper.ImageResourceBasePath + ".AlarmIcons._IconBackground.png"),
                _pnlAlarmIconBackground.Size);

            // With a top menu, the button and alarm icon sit on the bevel background inside the
            // menu panel; otherwise they go directly in the menu panel.
            if (ThemeController.TopMenuShouldBeVisible)
            {
                _pnlCPTopBackground.Size = _currentTheme.GetSize(ThemeSize.TopBackgroundBevelSize);
                _pnlMenu.Controls.Add(_pnlCPTopBackground);
                _pnlCPTopBackground.Controls.Add(_btnMaxMin);
                _pnlCPTopBackground.Controls.Add(_pnlAlarmIconBackground);
            }
            else
            {
                _pnlCPTopBackground.Hide();
                _pnlMenu.Controls.Add(_btnMaxMin);
                _pnlMenu.Controls.Add(_pnlAlarmIconBackground);
            }

            // Setup for right hand menu, where the Soft Key Menu and Pagination windows are added.
            _pnlMenu.Size = _currentTheme.GetSize(ThemeSize.RightMenuOccupancy);
            _pnlCPTopBackground.Location = new Point(0, 0);
            _pnlMenu.Location = _currentTheme.GetLocation(ThemeLocation.RightMenu);

            // adjust the positioning of this panel.  Because it is inside the menu panel the
            // values need to be relative to it.
            Point alarmIconLocation = _currentTheme.GetLocation(ThemeLocation.AlarmIconsLocation);
            // The theme gives a screen position, but the panel sits inside the menu panel; worked
            // example: an icon at (700, 20) with the menu at (600, 0) gives (100, 20).
            _pnlAlarmIconBackground.Location = new Point(alarmIconLocation.X - _pnlMenu.Location.X,
                                                         alarmIconLocation.Y - _pnlMenu.Location.Y);
        }

        private void SetupSoftKeyMenus()
        {
            _skmTop = _paneContentManager.GetTopMenu(GetTopMenuDelegates());
            Controls.Add(_skmTop);
            _skmTop.SetCurrentPanel("MainPanel");

            _pnlMenu.Name = "_pnlRightMenu";
            Controls.Add(_pnlMenu);
            // The menu panel is brought in front of the top menu added before it.
            _pnlMenu.BringToFront();

            if (AppSettingsHelper.Product == ProductCode.Nav50)
            {
                _skmBottom = _paneContentManager.GetBottomMenu(GetBottomMenuDelegates());
                // The bottom menu height is recorded only for Nav50; for other products it stays 0
                // in the DisplayArea calculation.
                _bottomMenuHeight = _skmBottom.Height;
                Controls.Add(_skmBottom);
                _skmBottom.BringToFront();
            }
        }

        /// <summary>
        /// Device management API constants.
        /// </summary>
        internal sealed class DeviceManagementApiDeclarations
        {
            #region Fields

            internal const int DBT_DEVICEARRIVAL = 0x8000;
            internal const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
            internal const int DBT_DEVNODES_CHANGED = 0X0007;
            internal const int DBT_DEVTYP_DEVICEINTERFACE = 5;
            internal const int DBT_DEVTYP_HANDLE = 6;
            internal const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 4;
            internal const int DEVICE_NOTIFY_SERVICE_HANDLE = 1;
            internal const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
            internal const int WM_DEVICECHANGE = 537;

            #endregion
        }

        private delegate void OP30ChangeDelegate(object sender, OP30EventArgs args);

    }
}
