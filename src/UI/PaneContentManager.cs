/*
 * Manages what fills the main form's display area. Panes are obtained from applications and kept
 * in a five-slot array that a layout manager sizes and places. The manager tracks the active pane,
 * the dialog pane, the maximized pane and the instruments bar slot. Page changes read slot
 * settings from the page data controller and rebuild slots through ChangePaneContents, which
 * removes the old pane before placing the new one; media panes are cached for reuse rather than
 * returned. Selector dialogs replace the layout for a while, and PreserveView must run before one
 * opens so RestoreView can bring back the layout and active pane. Menu, theme, cursor, playback
 * and application-management events are routed to the active pane or to every occupied slot.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

using Torrimex.Navsuite.Applications.AXISCamera;
using Torrimex.Navsuite.Applications.Chart;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Dialog;
using Torrimex.Navsuite.Applications.Dialog.SetUp;
using Torrimex.Navsuite.Applications.Entertainment;
using Torrimex.Navsuite.Applications.USBCamera;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.DatabaseServer;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.SharedUI;
using Torrimex.Navsuite.TraceLoggingFilters;
using Torrimex.Navsuite.UI;
using Torrimex.Navsuite.UICanvas;
using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.Toolkit.LanguageTranslation;
using ButtonState = Torrimex.Navsuite.Common.UI.ButtonState;


#endregion Using Directives

namespace Torrimex.Navsuite.UI
{
    /// <summary>
    /// Summary description for PaneContentManager.
    /// </summary>
    public class PaneContentManager : IAppContentControl, IPaneContentManager
    {
        // For the filtering of trace logging messages
        public static TraceLogFilter TraceLogFilter = TraceLogFilters.PaneContentManager;

        /// <summary>
        /// Page IDs whose settings describe the selector dialogs. They are read with
        /// PageDataController.GetAllSettingsForPage, just like ordinary pages. FACTORY_PAGE is the
        /// page loaded at start-up and the base that full-pane application choices are built on.
        /// </summary>
        const string CHANGE_PANE_DIALOG = "ChangePaneDialog";
        const string DISPLAY_DIALOG = "DisplayDialog";
        private const string FACTORY_PAGE = "Factory";
        const string SETUP_DIALOG = "SetupDialog";

        /// <summary>
        /// Per-slot requests to replay on the next full RestoreView. ReplacePanes and
        /// RedisplayCurrentPage fill them, and each index matches a pane slot, so the length must
        /// equal that of _panes.
        /// </summary>
        private readonly ChangePaneContentsEventArgs[] _appsToReload = new ChangePaneContentsEventArgs[5];
        /// <summary>
        /// The pane whose sound is currently unmuted. SetActivePane moves it when activation passes
        /// to another audio source, and PreLoadPanes sets it to the last media pane it preloads.
        /// </summary>
        private PaneBaseControl _activeAudioPane;
        private PaneBaseControl _activePane;
        private Panel _backGroundPanel;
        private DisplayType _currentLayout;
        private string _currentMessage;
        private string _currentPageID;
        private string _currentPageTitle;
        private Theme _currentTheme;
        private PaneBaseControl _dialogPane;
        /// <summary>
        /// Forces ChangeCurrentPage to rebuild even when the requested page ID equals the current
        /// one. It is set when contents are changed by hand, when the shown page's settings are
        /// edited, and after start-up.
        /// </summary>
        private bool _haveChangedPaneContents;

        private frmMain _mainForm;
        private MenuController _menuController;
        private bool _menuVisible = true;
        private PaneLayoutManager _paneLayoutManager;
        /// <summary>
        /// Slot index that holds the instruments bar, or -1 when no bar pane exists.
        /// ChangePaneContents sets it whenever an Instrument/Bar request is placed.
        /// </summary>
        private int _paneNumberOfInstrumentsBar = -1;
        /// <summary>
        /// Slot index of the maximized pane, or -1 when no pane is maximized. ActivateNextPane uses
        /// it to carry the maximized state over to the next pane.
        /// </summary>
        private int _paneNumberOfMaxedPane = -1;
        /// <summary>
        /// Active slot saved by PreserveView. RestoreView reactivates this slot, falling back to
        /// the first occupied slot when it is empty.
        /// </summary>
        private int _preservedCurrentPanePosition;
        private DisplayType _preservedLayout;
        private bool _showInstrumentsBar;
        /// <summary>
        /// The last five-element request from the application selector. RedisplayCurrentPage
        /// replays it when the factory page is showing.
        /// </summary>
        private string[] _savedStateData;
        /// <summary>
        /// Null means not yet read; the StickyMenu getter loads it from LocalSetupProperties on
        /// first use, so the setting saved at the last run is read back.
        /// </summary>
        private bool? _stickyMenu = null;
        /// <summary>
        /// Media and camera panes that were removed from a slot but kept alive for reuse. Entries
        /// are keyed by application type, subtype and sub-subtype concatenated, and the dictionary
        /// is created lazily by the first volatile removal.
        /// </summary>
        private HybridDictionary _volatilePaneCache;
        /// <summary>
        /// Application types made unavailable by SuspendChartRelatedCode. GetPaneForType turns
        /// requests for them into unavailable panes, and while the list is non-empty RestoreView
        /// does not clear its reload entries.
        /// </summary>
        private List<ApplicationType> _temporarilyDisabled = new List<ApplicationType>();

        /// <summary>
        /// Pane slots indexed by PanePosition, where null means empty. Several loops below stop at
        /// the first empty slot, so they rely on occupied slots running contiguously from zero.
        /// </summary>
        internal PaneBaseControl[] _panes = new PaneBaseControl[5];

        private Cursor _defaultPaneCursor = Cursors.Cross;

        // Holding variables for the order of QK pages
        private string[] _QKChartPageIDs = new string[] { "Sim02", "Sim03", "Sim04" };
        /// <summary>
        /// The quick-key sequences hold three pages each. The matching Current…PageIndex fields
        /// index these arrays, so a valid index is 0 to 2.
        /// </summary>
        private string[] _QKEchoPageIDs = new string[] { "Sim08", "Sim09", "Sim10" };
        private string[] _QKRadarPageIDs = new string[] { "Sim05", "Sim06", "Sim07" };
        private int _currentQKChartPageIndex = 0;
        private int _currentQKEchoPageIndex = 0;
        private int _currentQKRadarPageIndex = 0;
        /// <summary>
        /// The sequence chosen by the last SelectSpecificQKPage call. ShowQKPage uses it to pick
        /// which page array to read.
        /// </summary>
        private QuickKeySequence _currentSequenceID;

        /// <summary>
        /// Setting the theme also pushes it, through ChangePaneTheme, to the palette, the saved
        /// settings, every occupied slot and the dialog pane.
        /// </summary>
        internal Theme CurrentTheme
        {
            set
            {
                _currentTheme = value;
                ChangePaneTheme();
            }
            get
            {
                return _currentTheme;
            }
        }

        internal PaneBaseControl ActiveAudioPane
        {
            get
            {
                return _activeAudioPane;
            }
        }

        /// <summary>
        /// Records the flag and mirrors it into the layout manager so layouts reserve room for the
        /// bar. The bar pane itself is only added or removed by HandleShowHideInstrumentBar or by a
        /// page rebuild.
        /// </summary>
        internal bool ShowInstrumentsBar
        {
            set
            {
                _showInstrumentsBar = value;
                _paneLayoutManager.ShowInstrumentsBar = value;
            }
            get
            {
                return _showInstrumentsBar;
            }
        }

        public Cursor DefaultPaneCursor
        {
            set { _defaultPaneCursor = value; }
        }

        /// <summary>
        /// The getter loads the stored setting on first use. The setter compares through the
        /// getter, so the first assignment is checked against the stored value and is only written
        /// back when it differs.
        /// </summary>
        public bool StickyMenu
        {
            get
            {
                if (!_stickyMenu.HasValue)
                    _stickyMenu = LocalSetupProperties.Instance.StickyMenu;
                return _stickyMenu.Value;
            }
            set
            {
                if (StickyMenu != value)
                {
                    _stickyMenu = value;
                    LocalSetupProperties.Instance.StickyMenu = _stickyMenu.Value;
                }
            }
        }

        public PaneBaseControl ActivePane
        {
            get
            {
                return _activePane;
            }
        }

        /// <summary>
        /// Sets the current active pane.
        /// </summary>
        /// <remarks>
        ///     Positioning and locating will have already been done to the newActivePane.
        /// </remarks>
        internal void SetActivePane(PaneBaseControl newPane)
        {
            // A null pane is rejected so the active-pane invariant holds: once set, _activePane is
            // never null again.
            if (newPane == null)
                throw new Exception("Can't set a null pane as the active pane");

            // Deactivation, DVD autoplay and audio handover happen only when the pane really
            // changes. Activation, menu refresh and bring-to-front below run even when the same
            // pane is set again.
            if (_activePane != newPane)
            {
                // Deactivate the current pane - if there is one.
                if (_activePane != null)
                {
                    // A DVD pane that is being activated starts playing on its own. In single
                    // layout the pane being left loses autoplay, because it will not be visible
                    // beside the new pane.
                    if (newPane is DVDVideoPaneForm)
                        newPane.DVDAutoPlay = true;
                    else if (_currentLayout == DisplayType.DisplayType_Single)
                        _activePane.DVDAutoPlay = false;

                    _activePane.DeactivatePane();

                    // Audio moves only when there is a previous pane and the new pane is an audio
                    // source. The old audio pane is muted first so that only one source is
                    // audible, and switching to a non-audio pane leaves the current audio playing.
                    if (this.PaneIsAudioSource(newPane))
                    {
                        if (_activeAudioPane != null)
                            _activeAudioPane.SetMute(true);
                        newPane.SetMute(false);
                        _activeAudioPane = newPane;
                    }
                }

                _activePane = newPane;
            }

            // After activation the max/min button, the menu docking and the control button are
            // recomputed. Each of these depends on the newly active pane's position and type.
            if (_activePane != null)
            {
                _activePane.ActivatePane();

                SetMaxMinButtonVisibility();
                SetMaxMinButtonText();

                SetMenuVisibility();

                SetControlButtonState();

                _activePane.BringToFront();
                _activePane.Visible = true;

                // The application selector's instruments-bar button names the action it will
                // perform. While the bar is shown it reads "Hide", otherwise "Show".
                if (_activePane is AppSelectorPaneForm)
                    _activePane.ApplicationMenu.GetButton("btnInstrumentsBar").Text = _showInstrumentsBar ? LT.Get("Hide|Instruments|Bar") : LT.Get("Show|Instruments|Bar");
            }
        }

        /// <summary>
        /// True when the active pane occupies the instruments bar slot. This property requires a
        /// non-null active pane.
        /// </summary>
        private bool IsInstrumentBarActive
        {
            get { return _activePane.PanePosition == _paneNumberOfInstrumentsBar; }
        }

        public int CurrentQKChartPageIndex
        {
            get
            {
                return _currentQKChartPageIndex;
            }
        }

        public int CurrentQKRadarPageIndex
        {
            get
            {
                return _currentQKRadarPageIndex;
            }
        }

        public int CurrentQKEchoPageIndex
        {
            get
            {
                return _currentQKEchoPageIndex;
            }
        }

        /// <summary>
        /// Acts only on a real change. Without that check, setting true twice would ask
        /// HandleShowHideInstrumentBar to add a second bar pane.
        /// </summary>
        public bool InstrumentBarVisible
        {
            get
            {
                return ShowInstrumentsBar;
            }
            set
            {
                if (ShowInstrumentsBar != value)
                {
                    ShowInstrumentsBar = value;
                    HandleShowHideInstrumentBar();
                }
            }
        }

        public bool InstrumentsBarDialog
        {
            set
            {
                _paneLayoutManager.InstrumentsBarDialog = value;
            }
        }

        /// <summary>
        /// Changing this flag re-docks the menu and resizes the display area through
        /// SetMenuVisibility. ToggleMenuVisibility, by contrast, flips the field without
        /// refreshing.
        /// </summary>
        public bool MenuVisible
        {
            get { return _menuVisible; }
            set {
                if (_menuVisible != value)
                {
                    _menuVisible = value;
                    SetMenuVisibility();
                }
            }
        }

        /// <summary>
        /// Code access security demand: the constructor can only be called from code that is
        /// strong-named with this public key.
        /// </summary>
        [StrongNameIdentityPermission(SecurityAction.Demand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001006F1F" +
                                                                "6A263BACCEBA23AA9400DDE9354FE7779BF2CB7B79813971BCD9A66FB23692AC" +
                                                                "A9BC3786937DBF9FAC296E6C407C4EB3B71DFD8703A10311512639EF1A18B557" +
                                                                "EC1D8E2984EDA208E4C0D41B8D779552CB4795B0958EDECE2F0969A297CA6DCE" +
                                                                "A5D1A3DB09FB9CCB0D044BBDA1654CCFFDEBF8EF5A0E0DDB57885F4394C0")]
        public PaneContentManager(frmMain mainForm)
        {
            // Subscribes to theme and page-change events, then creates the layout manager and the
            // black background panel, which is added to the form before any pane. The menu
            // controller is built from the theme, the palette is applied, and finally
            // EventMediatorFacade.Subscribe registers the [EventHandler] methods below.
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "In Pane Content Manager Constructor");

            _mainForm = mainForm;

            _currentTheme = ThemeController.Instance.CurrentTheme;
            ThemeController.Instance.ThemeChanged += new EventHandler(Instance_ThemeChanged);

            PageDataController.Instance.PageChanged += new PageChangedDelegate(HandlesPageChanged);

            _paneLayoutManager = new PaneLayoutManager();

            _backGroundPanel = new Panel();
            _backGroundPanel.BackColor = Color.Black;

            _mainForm.Controls.Add(_backGroundPanel);

            // With a top menu the background panel is sized to the theme's display area; without
            // one it fills the whole form.
            if (_currentTheme.TopMenuVisible)
            {
                _backGroundPanel.Size = _currentTheme.GetSize(ThemeSize.AppDisplayArea);
                _backGroundPanel.Location = _currentTheme.GetLocation(ThemeLocation.AppDisplayArea);
            }
            else
                _backGroundPanel.Dock = DockStyle.Fill;

            _backGroundPanel.Show();
            _backGroundPanel.BringToFront();
            _backGroundPanel.Name = "bg";

            _menuController = new MenuController(_currentTheme);

            ChangePaneTheme();

            this._appsToReload.Initialize();

            EventMediatorFacade.Subscribe(this);

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Completed Pane Content Manager Constructor");
        }

        private void Instance_ThemeChanged(object sender, EventArgs e)
        {
            this.CurrentTheme = ThemeController.Instance.CurrentTheme;
        }

        /// <summary>
        /// Marks the pane contents as changed only when the edited page is the one on screen. The
        /// next ChangeCurrentPage for that page then rebuilds instead of returning early.
        /// </summary>
        void HandlesPageChanged(object sender, PageChangedEventArgs e)
        {
            if (_currentPageID == e.PageID)
                _haveChangedPaneContents = true;
        }

        // Called from frmMain_Load
        public void SetInitialState()
        {
            PreLoadPanes();
            ChangeCurrentPage(FACTORY_PAGE, false, true, true);
            _haveChangedPaneContents = true;
        }

        public MenuController GetMenuController()
        {
            return _menuController;
        }

        /// <summary>
        /// The active pane serves as the dialog manager, so the result is null until a pane has
        /// been activated.
        /// </summary>
        public IDialogManager GetDialogManager()
        {
            return _activePane;
        }


        public void Dispose()
        {
            EventMediatorFacade.Unsubscribe(this);
        }


        // Event Mediator Handling
        internal void NotifyEventMark()
        {
            SharedModuleManager.UserObjectHandler.SaveEventMark();

            for (int loop = 0; loop < _panes.Length; loop++)
            {
                if (_panes[loop] != null)
                {
                    _panes[loop].NotifyEventMark();
                }
            }
        }


        /// <summary>
        /// Passed by reference so a pane can alter the message before the next one sees it. The
        /// dialog pane is handled after all slots.
        /// </summary>
        internal void HandleWindowsMessage(ref Message message)
        {
            // Inform all open panes of a windows event that the event mediator would not otherwise know about.
            for (int loop = 0; loop < _panes.Length; loop++)
            {
                if (_panes[loop] != null)
                {
                    _panes[loop].HandleWindowsMessage(ref message);
                }
            }

            if (_dialogPane != null)
                _dialogPane.HandleWindowsMessage(ref message);
        }

        /// <summary>
        /// Forces the menu visible unless a dialog is open or the pane has a control shape. On the
        /// OP30 product the cursor also switches to Bump. The key is forwarded to the active pane
        /// in every case.
        /// </summary>
        internal void FocusTransfer(Keys keyCode)
        {
            if (_activePane != null)
            {
                if (!PaneBaseControl.AnyDialogOpen && !_activePane.HasControlShape)
                {
                    MenuVisible = true;

                    // update the cursor if we are an op30
                    if (AppSettingsHelper.Product == ProductCode.OP30)
                        SetCursorType(CursorType.Bump);
                }

                _activePane.FocusTransfer(keyCode);
            }
        }


        /// <summary>
        /// Pan and Bump switch only when the cursor type actually changes, and then set the canvas
        /// zone size from settings. Any other cursor type is assigned directly, and the zone size
        /// stays 0, so the canvas is left untouched.
        /// </summary>
        internal void SetCursorType(CursorType cursorType)
        {
            int paneZoneSize = 0;

            switch (cursorType)
            {
                case CursorType.Pan:
                    if (CursorManager.Instance.CursorType != CursorType.Pan)
                    {
                        CursorManager.Instance.CursorType = CursorType.Pan;
                        // reset cursor clip grab
                        Cursor.Clip = Rectangle.Empty;
                        paneZoneSize = AppSettingsHelper.PanZoneSize;
                    }
                    break;

                case CursorType.Bump:
                    if (CursorManager.Instance.CursorType != CursorType.Bump)
                    {
                        CursorManager.Instance.CursorType = CursorType.Bump;
                        // inform that the menu is shown
                        SharedModuleManager.UIModeHandler.SetMenuModeAndNotify();

                        paneZoneSize = AppSettingsHelper.BumpZoneSize;
                    }
                    break;

                default:
                    CursorManager.Instance.CursorType = cursorType;
                    break;
            }

            if (paneZoneSize != 0 && _activePane != null)
            {
                Canvas canvas = _activePane.GetCanvas();
                if (canvas != null)
                    canvas.PanZoneSize = paneZoneSize;
            }
        }

        /// <summary>
        /// An open button-matrix dialog takes the key before the active pane does.
        /// </summary>
        internal void HandleTickKey()
        {
            ButtonMatrixPaneForm passwordPane = _dialogPane as ButtonMatrixPaneForm;
            if (passwordPane != null)
                passwordPane.HandleTickKey();
            else
                if (_activePane != null)
                _activePane.HandleTickKey();
        }

        internal void HandleCrossKey()
        {
            ButtonMatrixPaneForm passwordPane = _dialogPane as ButtonMatrixPaneForm;
            if (passwordPane != null)
                passwordPane.HandleCrossKey();
            else
                if (_activePane != null)
                _activePane.HandleCrossKey();
        }

        /// <summary>
        /// Handles non-miscelleanous key presses
        /// </summary>
        internal bool HandleOtherKey(Keys keyCode)
        {
            if (_activePane == null)
                return true;
            FocusManager focuser = _activePane.GetFocusManager();

            IFocusable currentFocus = focuser.GetFocus();
            NavEnumBox cycleBox = currentFocus as NavEnumBox;
            bool hasChanged = false;
            if (cycleBox != null)
            {
                if (keyCode == Keys.Space)
                    hasChanged = true;

                // Keys.NumPad0 to NumPad9 are 96 to 105; subtracting 48 gives D0 to D9, which are
                // 48 to 57 and equal the digit characters. For example, NumPad7 (103) becomes 55,
                // which is '7'.
                if ((keyCode >= Keys.NumPad0) && (keyCode <= Keys.NumPad9))
                    keyCode -= 48;

                char keyValue = (char)keyCode;
                if (char.IsLetterOrDigit(keyValue))
                {
                    // The box is asked to select a value for the key. The change counts only if
                    // the selected value really starts with that character, for example pressing
                    // 'B' on a box that holds a value beginning with 'B'.
                    cycleBox.SelectedValue = keyValue.ToString();
                    if (cycleBox.SelectedValue[0] == keyValue)
                        hasChanged = true;

                    if (hasChanged && focuser.GoFocus(FocusRequest.FrontFocus) != null)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        ///  Send MOB message to every pane
        /// </summary>
        internal void ShowBoat()
        {
            for (int loop = 0; loop < _panes.Length; loop++)
            {
                if (_panes[loop] != null)
                {
                    _panes[loop].ShowBoat();
                }
            }
        }

        /// <summary>
        /// Closes the active pane's dialogs and switches to a full-pane chart unless a chart
        /// already fills a single layout. It then publishes a prepare-MOB event carrying the
        /// current voyage position. Requires an active pane.
        /// </summary>
        internal void InitiateMOB()
        {
            _activePane.CloseAllDialogs();

            if ((_currentLayout != DisplayType.DisplayType_Single) ||
                !(_activePane is ChartPaneForm))
            {
                HandleAppSelectorButton(new string[] { "ChangePane", ApplicationType.Chart.ToString(), "", "", "FullPane" });
            }

            // Mark place where MOB was pressed
            EventMediatorFacade.Publish(new LocalPrepareMOBEventArgs(SharedModuleManager.VoyageHandler.Position));
        }

        /// <summary>
        /// Tells each occupied slot about a man-overboard event; used by the application-management
        /// MOB case.
        /// </summary>
        internal void NotifyMOB()
        {
            for (int loop = 0; loop < _panes.Length; loop++)
            {
                if (_panes[loop] != null)
                {
                    _panes[loop].NotifyMOB();
                }
            }
        }


        /// <summary>
        /// PreLoadPanes
        /// </summary>
        /// <remarks>
        ///     Asks the Apps to create control objects before we try and use them to
        ///     stop them being continually loaded and disposed
        /// </remarks>
        private void PreLoadPanes()
        {
            string apps = AppSettingsHelper.PreLoadApplicationList;
            if (apps == string.Empty)
                return;

            ChangePaneContentsEventArgs args = new ChangePaneContentsEventArgs();
            PaneBaseControl Pane = null;

            if (apps.IndexOf("CHT") != -1)
            {
                args.Application = ApplicationType.Chart;
                args.ApplicationSubType = string.Empty;
                args.View = string.Empty;
                Pane = GetPaneForType(args);
                FinishWithPane(Pane);
            }

            if (apps.IndexOf("RDR") != -1)
            {
                args.Application = ApplicationType.Radar;
                args.View = string.Empty;
                Pane = GetPaneForType(args);
                FinishWithPane(Pane);
            }

            if (apps.IndexOf("SND") != -1)
            {
                args.Application = ApplicationType.Sounder;
                Pane = GetPaneForType(args);
                FinishWithPane(Pane);
            }

            if (apps.IndexOf("INS") != -1)
            {
                args.Application = ApplicationType.Instrument;
                args.ApplicationSubType = string.Empty;
                args.View = string.Empty;
                Pane = GetPaneForType(args);
                FinishWithPane(Pane);
            }

            if (apps.IndexOf("D-DS") != -1)
            {
                args.Application = ApplicationType.Dialog;
                args.ApplicationSubType = "Display";
                args.View = string.Empty;
                Pane = GetPaneForType(args);
                FinishWithPane(Pane);
            }

            if (apps.IndexOf("D-CP") != -1)
            {
                args.Application = ApplicationType.Dialog;
                args.ApplicationSubType = "ChangePane";
                args.View = string.Empty;
                Pane = GetPaneForType(args);
                FinishWithPane(Pane);
            }

            // Each media preload overwrites _activeAudioPane, so when several are listed the last
            // one present wins, in the order MJB, VJB, DVD.
            if (apps.IndexOf("MJB") != -1)
            {
                args.Application = ApplicationType.MusicJukeBoxScreen;
                Pane = GetPaneForType(args);
                _activeAudioPane = Pane;
                FinishWithPane(Pane);
            }

            if (apps.IndexOf("VJB") != -1)
            {
                args.Application = ApplicationType.VideoJukeBoxScreen;
                Pane = GetPaneForType(args);
                _activeAudioPane = Pane;
                FinishWithPane(Pane);
            }

            if (apps.IndexOf("DVD") != -1)
            {
                args.Application = ApplicationType.DVDVideoScreen;
                args.ApplicationSubType = string.Empty;
                args.View = string.Empty;
                Pane = GetPaneForType(args);
                _activeAudioPane = Pane;
                FinishWithPane(Pane);
            }
        }

        /// <summary>
        /// Tells the layout manager the new available height and width, then re-applies size and
        /// location to every occupied slot, or to the dialog pane only while one is active.
        /// </summary>
        internal void DisplayAreaSizeChanged()
        {
            Size AreaSize = _mainForm.DisplayArea;
            _paneLayoutManager.ChangeAvailableHeightAndWidth(AreaSize.Height, AreaSize.Width, _mainForm.TopMenuHeight);

            ResetAllPanesSizesAndLocations();
        }

        /// <summary>
        /// Ignored while a button-matrix dialog is active. If a pane is maximized, the maximized
        /// state moves with focus: the maxed pane is restored, and the next pane is maximized
        /// unless it is the instruments bar. For example, in four split with slot 1 maxed, next is
        /// 2: slot 1 is minimized, slot 2 activated and then maximized.
        /// </summary>
        internal void ActivateNextPane()
        {
            // Protect against chaning the active pane when the choose pane dialog is open.
            if (_activePane is ButtonMatrixPaneForm)
                return;

            bool inMaxPaneState = (this._paneNumberOfMaxedPane != -1);

            int newActivePane = GetNextPaneNumber();

            // Protect against deactivating the max'ed pane or  when the instruments bar is active.
            if ((this._paneNumberOfMaxedPane != -1) && !IsInstrumentBarActive && (newActivePane != this._paneNumberOfInstrumentsBar))
                SetNonActivePaneMinimized(this._panes[this._paneNumberOfMaxedPane]);

            SetActivePane(this._panes[newActivePane]);


            // Maximise the new active pane if;
            // 1.) if the current state has a maxed pane and 
            // 2.) the new active pane is not the maxed pane and
            // 3.) the new active pane is not the instruments pane
            if (inMaxPaneState &&
                (this._paneNumberOfMaxedPane != this._activePane.PanePosition) &&
                (this._activePane.PanePosition != this._paneNumberOfInstrumentsBar))
            {
                ToggleActivePaneMaximized();
            }
        }


        /// <summary>
        /// Gets the next pane number.
        /// </summary>
        /// <remarks>
        ///     Will ether return the pane before the next pane, depending upon the setting of 'reverseCycle'
        /// </remarks>
        private int GetNextPaneNumber()
        {
            int ret = 0;

            switch (_currentLayout)
            {
                // In single layout focus alternates between slot 0 and the bar in slot 1. With no
                // bar, slot 0 stays active.
                case DisplayType.DisplayType_Single:    // the first pane, with or without the IB
                    int activePanePosition = _activePane.PanePosition;
                    if (activePanePosition == 0)
                    {
                        if (this._paneNumberOfInstrumentsBar != -1)
                            ret = 1;
                        else
                            ret = 0;
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;

                case DisplayType.DisplayType_Side_by_Side:    // the first two panes, with or without the IB
                    activePanePosition = _activePane.PanePosition;
                    switch (activePanePosition)
                    {
                        case 0:
                            if (this._paneNumberOfInstrumentsBar != -1)
                                ret = 2;
                            else
                                ret = 1;
                            break;
                        case 1:
                            ret = 0;
                            break;
                        default:
                            ret = 1;
                            break;		// instruments pane
                    }
                    break;

                case DisplayType.DisplayType_Three_Split:		// the first three panes, with or without the IB
                    activePanePosition = _activePane.PanePosition;
                    switch (activePanePosition)
                    {
                        case 0:
                            if (this._paneNumberOfInstrumentsBar != -1)
                                ret = 3;
                            else
                                ret = 1;
                            break;
                        case 1:
                            ret = 2;
                            break;
                        case 2:
                            ret = 0;
                            break;
                        default:
                            ret = 1;
                            break;		// instruments pane
                    }
                    break;

                case DisplayType.DisplayType_Four_Split:		// the all four panes, with or without the IB
                    activePanePosition = _activePane.PanePosition;
                    switch (activePanePosition)
                    {
                        case 0:
                            if (this._paneNumberOfInstrumentsBar != -1)
                                ret = 4;
                            else
                                ret = 1;
                            break;
                        case 1:
                            ret = 2;
                            break;
                        case 2:
                            ret = 3;
                            break;
                        case 3:
                            ret = 0;
                            break;
                        default:
                            ret = 1;
                            break;		// instruments pane
                    }
                    break;


                // Large_Small cycles 0, 1, bar (slot 4), 2, 3, 0; without the bar it runs 0, 1, 2,
                // 3, 0.
                case DisplayType.DisplayType_Large_Small:    // the first two panes, with or without the IB
                    switch (_activePane.PanePosition)
                    {
                        case 0:
                            ret = 1;
                            break;
                        case 1:
                            if (this._paneNumberOfInstrumentsBar != -1)
                                ret = 4;
                            else
                                ret = 2;
                            break;
                        case 2:
                            ret = 3;
                            break;
                        case 3:
                            ret = 0;
                            break;
                        default:
                            ret = 2;
                            break;		// instruments pane
                    }
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Maps the theme name to a palette. A name not listed leaves the palette at the enum's
        /// default value. The name is saved as the "Palette" user setting, then the theme is pushed
        /// to each occupied slot and to the dialog pane.
        /// </summary>
        private void ChangePaneTheme()
        {
            PaletteEnum paletteVal = default(PaletteEnum);
            switch (_currentTheme.Name)
            {
                case "Dim":
                    paletteVal = PaletteEnum.Dim;
                    break;
                case "Normal":
                    paletteVal = PaletteEnum.Normal;
                    break;
                case "Bright":
                    paletteVal = PaletteEnum.Bright;
                    break;
            }
            Palette.Select(paletteVal);

            GUIUserSettingsController.Instance.SaveSetting("Palette", _currentTheme.Name);

            for (int loop = 0; loop < _panes.Length; loop++)
            {
                if (_panes[loop] != null)
                {
                    _panes[loop].CurrentTheme = _currentTheme;
                }
            }

            if (_dialogPane != null)
                _dialogPane.CurrentTheme = _currentTheme;
        }

        /// <summary>
        /// The bottom soft-key menu is the StartPane application menu, built with the caller's
        /// delegates.
        /// </summary>
        public SoftKeyMenu GetBottomMenu(ArrayList delegates)
        {
            return _menuController.GetMenu(ApplicationMenu.StartPane, delegates);
        }

        /// <summary>
        /// The top soft-key menu is the Alarms application menu.
        /// </summary>
        public SoftKeyMenu GetTopMenu(ArrayList delegates)
        {
            return _menuController.GetMenu(ApplicationMenu.Alarms, delegates);
        }

        /// <summary>
        /// Handles button presses from the selector dialogs. DomainData is '|'-separated and its
        /// first field picks the handler: "Page" and "ChangePane" go to the page and application
        /// selector handlers, "Setup" carries Quit, Minimise or Cancel, and "Menu" carries On or
        /// another value. "Menu|On" makes the menu sticky; otherwise it is automatic, and pan mode
        /// is entered unless a DVD pane is active.
        /// </summary>
        private void PaneContentManager_ButtonStateChanged(object sender, MultiChangedEventArgs e)
        {
            string[] args = e.EventTemplate.DomainData.Split('|');
            if (args.Length > 0)
            {
                switch (args[0])
                {
                    case "Page":
                        HandlePageSelectorButton(args);
                        break;
                    case "ChangePane":
                        HandleAppSelectorButton(args);
                        break;
                    case "Setup":
                        switch (args[1])
                        {
                            case "Quit":
                                _mainForm.Close();
                                break;
                            case "Minimise":
                                _mainForm.WindowState = FormWindowState.Minimized;
                                break;
                            case "Cancel":
                                RestoreView();
                                return;
                            default:
                                MessageBox.Show(args[1]);
                                RestoreView();
                                return;
                        }
                        break;
                    case "Menu":
                        StickyMenu = (args[1] == "On");
                        SetShowMenuButtonLabel(_activePane);
                        RestoreView();
                        ResumePlayBack();

                        if (!StickyMenu && !(_activePane is DVDVideoPaneForm))
                        {
                            SharedModuleManager.UIModeHandler.SetPaneModeAndNotify();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The display or page button is first passed to every leading occupied slot. IDs starting
        /// "NS" or "Sim" are page jumps; "Return" closes the dialog, and "Select" toggles between
        /// the setup, page selector and display dialogs.
        /// </summary>
        internal void HandlePageSelectorButton(string[] stateData)
        {
            DisplayButtonAction();

            if (stateData.Length > 1)
            {
                if (stateData[1].StartsWith("NS") || stateData[1].StartsWith("Sim"))
                {
                    _activePane.CloseAllDialogs();
                    RestoreBackupForm.CloseRestoreBackupForm();

                    // Whether a dialog was open becomes ChangeCurrentPage's needRestore argument.
                    // It only matters when the page does not rebuild, in which case the preserved
                    // view is restored instead.
                    bool displayDialogOpen = false;
                    if (_dialogPane != null)
                    {
                        displayDialogOpen = true;
                        if (_dialogPane is AppSelectorPaneForm)
                            ((AppSelectorPaneForm)_dialogPane).CloseSystemSetupDialog();
                    }


                    RemoveDialogPane();


                    string pageID = stateData[1];
                    ChangeCurrentPage(pageID, displayDialogOpen, true, false);

                    return;
                }

                switch (stateData[1])
                {
                    case "Return":
                        RestoreView();
                        ResumePlayBack();
                        break;
                    // If the application selector is open, its setup dialog is closed and the view
                    // restored. If the page selector is open, it is closed. Otherwise the display
                    // dialog opens, after playback is paused and the view preserved so Cancel can
                    // return to it.
                    case "Select":
                        if (_dialogPane != null && _dialogPane is AppSelectorPaneForm)
                        {
                            ((AppSelectorPaneForm)_dialogPane).CloseSystemSetupDialog();
                            RestoreView();
                        }
                        else
                        {
                            if (_dialogPane != null && _dialogPane is PageSelectorPaneForm)
                            {
                                RestoreView();
                                ResumePlayBack();
                            }
                            else
                            {
                                _activePane.CloseAllDialogs();
                                RestoreBackupForm.CloseRestoreBackupForm();

                                this.PausePlayback();
                                this.PreserveView();

                                ShowNamedDialog(DISPLAY_DIALOG);
                            }
                        }
                        break;
                    default:
                        MessageBox.Show(stateData[1] + " not yet implemented");
                        RestoreView();
                        break;
                }
            }
        }

        /// <summary>
        /// stateData holds "ChangePane", an application type or command, a subtype, a view and a
        /// mode such as "FullPane". Only complete five-element requests are saved for
        /// RedisplayCurrentPage. Commands (Cancel, InstrumentsBar, Setup, ControlPanel, Palette)
        /// return early, and anything else is treated as an application to put into the active
        /// slot.
        /// </summary>
        private void HandleAppSelectorButton(string[] stateData)
        {
            if (stateData != null && stateData.Length == 5)
                _savedStateData = stateData;
            switch (stateData[1])
            {
                case "Cancel":
                    RestoreView();
                    ResumePlayBack();
                    return;
                case "InstrumentsBar":
                    {
                        MultiButton mButton = _activePane.ApplicationMenu.GetButton("btnInstrumentsBar");
                        // The label is set to the opposite of the current state before the toggle,
                        // so afterwards it names the next action. For example, a shown bar becomes
                        // hidden and the label reads "Show".
                        mButton.Text = LT.Get(_showInstrumentsBar ? "Show|Instruments|Bar" : "Hide|Instruments|Bar");
                        ToggleInstrumentsBarVisibility();
                        ResumePlayBack();
                        return;
                    }
                case "Setup":
                    RestoreView();
                    ShowNamedDialog(SETUP_DIALOG);
                    return;
                case "ControlPanel":
                    ToggleMenuVisibility();
                    RestoreView();
                    ResumePlayBack();
                    return;
                case "Palette":
                    // Looks up the chosen theme by name. The flag passed is true when the main
                    // form is borderless.
                    ThemeController.Instance.CurrentTheme = ThemeController.Instance.GetTheme(stateData[2], _mainForm.FormBorderStyle == FormBorderStyle.None);
                    RestoreView();
                    ResumePlayBack();
                    return;
            }


            try
            {
                // Any failure while closing the dialog is ignored, so the application change still
                // goes ahead.
                RestoreView();
            }
            catch { }

            // Do non Sim Applications changes went back to FullPane

            if (stateData[4] == "FullPane")
            {
                ChangeCurrentPage(FACTORY_PAGE, false, false, false);

                // Only slots below the bar's index are cleared. With no bar, all five slots are
                // cleared.
                int maxPaneNumber = _panes.Length;
                if (_paneNumberOfInstrumentsBar != -1)
                    maxPaneNumber = _paneNumberOfInstrumentsBar;

                for (int loop = 0; loop < maxPaneNumber; loop++)
                {
                    // dont remove the instrument bar
                    if (loop != _paneNumberOfInstrumentsBar)
                        RemoveOldPane(loop, _panes);
                }

                if (_paneNumberOfInstrumentsBar != -1 && _paneNumberOfInstrumentsBar != 1)
                {
                    // shift the instrument bar to pane number 2
                    _panes[1] = _panes[_paneNumberOfInstrumentsBar];
                    _panes[_paneNumberOfInstrumentsBar] = null;
                    _paneNumberOfInstrumentsBar = 1;

                    if (_panes[_paneNumberOfInstrumentsBar] != null)
                        _panes[_paneNumberOfInstrumentsBar].PanePosition = 1;
                }
            }


            ChangeThePaneContents(stateData[1] + "|" + stateData[2] + "|" + stateData[3]);

            // The bar is raised above the new pane in case the new pane was added on top of it.
            if (_paneNumberOfInstrumentsBar != -1 && _panes[_paneNumberOfInstrumentsBar] != null)
                _panes[_paneNumberOfInstrumentsBar].BringToFront();

            ResumePlayBack();
        }

        /// <summary>
        /// Stops at the first empty slot, so only the leading run of occupied slots is paused.
        /// ResumePlayBack and DisplayButtonAction walk the slots the same way.
        /// </summary>
        private void PausePlayback()
        {
            // shrink the call to check all atributes as soon as one is null
            for (int loop = 0; loop < _panes.Length; loop++)
            {
                if (_panes[loop] == null)
                    break;

                _panes[loop].PausePlaybackIfPlaying();
            }
        }

        private void ResumePlayBack()
        {
            // shrink the call to check all atributes as soon as one is null
            for (int loop = 0; loop < _panes.Length; loop++)
            {
                if (_panes[loop] == null)
                    break;

                _panes[loop].ResumePlaybackIfPaused();
            }
        }

        private void DisplayButtonAction()
        {
            // shrink the call to check all atributes as soon as one is null
            for (int loop = 0; loop < _panes.Length; loop++)
            {
                if (_panes[loop] == null)
                    break;

                _panes[loop].DisplayOrPageButton();
            }
        }

        /// <summary>
        /// Volatile panes are cached by RemoveOldPane and reused by ChangePaneContents instead of
        /// being handed back to their application.
        /// </summary>
        private bool PaneIsVolatile(PaneBaseControl thePane)
        {
            if (thePane is CDMusicPaneForm || thePane is DVDVideoPaneForm || thePane is HardDiscMusicPaneForm || thePane is HardDiscVideoPaneForm || thePane is USBCameraPaneForm)
                return true;
            else
                return false;
        }


        /// <summary>
        /// NumExistingPanes
        /// </summary>
        /// <remarks>
        /// Counts how many instances of the paneAppType is in _panes
        /// </remarks>
        private int NumExistingPanes(ApplicationType appType, string paneSubType, string paneSubSubType)
        {
            int number = 0;
            for (int loop = 0; loop < this._panes.Length; loop++)
            {
                if (this._panes[loop] == null)
                    break;

                if (this._panes[loop].ApplicationType == appType &&
                    this._panes[loop].PaneSubType == paneSubType &&
                    this._panes[loop].PaneSubSubType == paneSubSubType)
                    number++;
            }

            return number;
        }

        /// <summary>
        /// Audio sources are the volatile types plus AXIS camera panes; SetActivePane uses this
        /// test to decide which pane is unmuted.
        /// </summary>
        private bool PaneIsAudioSource(PaneBaseControl thePane)
        {
            if (thePane is CDMusicPaneForm || thePane is DVDVideoPaneForm || thePane is HardDiscMusicPaneForm || thePane is HardDiscVideoPaneForm || thePane is USBCameraPaneForm || thePane is AXISCameraPaneForm)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Hooked to hard-disc video panes. The currently active pane's menu switches to the play
        /// video panel before the clicked pane becomes active.
        /// </summary>
        private void CurrentPaneVideoScreenClicked(object sender, EventArgs e)
        {
            // Force the menu to update to reflect the different stop / play.
            _activePane.SetMenuPanel("PlayVideoPanel");
            SetActivePane((PaneBaseControl)sender);
        }

        /// <summary>
        /// Closes the dialogs of every occupied slot and then those of the dialog pane.
        /// </summary>
        internal void ClosePaneDialogs()
        {
            for (int loop = 0; loop < this._panes.Length; loop++)
            {
                if (_panes[loop] != null)
                    _panes[loop].CloseAllDialogs();
            }
            if (_dialogPane != null)
                _dialogPane.CloseAllDialogs();
        }

        /// <summary>
        /// ReplacePanes
        /// </summary>
        /// <remarks>
        /// Kills an instance of a pane
        /// Could mean that we need to activate a different pane
        /// </remarks>
        /// 
        public void ReplacePanes(ApplicationType[] typesToKill)
        {
            this._appsToReload.Initialize();

            for (int loop = 0; loop < _panes.Length; loop++)
            {
                if (this._panes[loop] != null)
                {
                    for (int countTypesToKill = 0; countTypesToKill < typesToKill.Length; countTypesToKill++)
                    {
                        ApplicationType appType = typesToKill[countTypesToKill];

                        if (this._panes[loop].ApplicationType == appType)
                        {
                            PaneBaseControl current = _panes[loop];
                            _appsToReload[loop] = new ChangePaneContentsEventArgs(current.ApplicationType, current.PaneSubType, current.PaneSubSubType, loop);
                            ReplacePane(appType, loop);
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// ReplacePane
        /// </summary>
        /// <remarks>
        /// Kills an instance of a pane
        /// Could mean that we need to activate a different pane
        /// </remarks>
        private void ReplacePane(ApplicationType appType, int paneIndex)
        {
            if (_panes[paneIndex] != null)
            {
                ChangePaneContents(null, new ChangePaneContentsEventArgs(appType, "_UNAVAILABLE_", _currentMessage, paneIndex));
            }
        }

        /// <summary>
        /// Behaves as if the user chose the application in full-pane mode from the selector, unless
        /// the active pane already shows that application type.
        /// </summary>
        internal void ShowPane(ApplicationType applicationType)
        {
            if (_activePane.ApplicationType != applicationType)
            {
                HandleAppSelectorButton(new string[] { "ChangePane", applicationType.ToString(), "", "", "FullPane" });
            }
        }

        #region EventMediatorEventHandlers

        /// <summary>
        /// Registered with the event mediator. While the active pane has open dialogs, the mode is
        /// forced back to Menu, the cursor is hidden and focus goes to the top dialog, and the pane
        /// is not told of the change. Otherwise any menu subpanel is removed and the menu is shown
        /// when sticky, in Menu mode, or when the current panel asks to be shown always.
        /// </summary>
        [EventHandler(typeof(UIModeChangedEventArgs), true)]
        public void OnUIModeChanged(UIMode newMode)
        {
            if (!_activePane.IsValid())
                return;

            if (_activePane.HasOpenDialogs)
            {
                SharedModuleManager.UIModeHandler.Mode = UIMode.Menu;
                CursorManager.Instance.CursorShowing(false);
                _activePane.TopDialog.ToggleFocus();
                return;
            }
            if (_activePane.ApplicationMenu.HasSubpanel)
                _activePane.ApplicationMenu.RemoveSubpanel();

            // Button-matrix dialogs keep the current menu visibility.
            if ((!(_activePane is ButtonMatrixPaneForm)))
            {
                // Menu is always shown in Menu mode, hidden in Pan mode if not sticky. (PAN-791)
                // But allow app to override.
                bool showMenu = StickyMenu || newMode == UIMode.Menu || _activePane.ApplicationMenu.CurrentPanel.ShowAlways;
                if (showMenu != _menuVisible)
                {
                    _menuVisible = showMenu;
                    SetMenuVisibility();
                }
            }

            _activePane.AppUIModeChanged(newMode);

            // On OP30 the pane also updates its key mapping and mode indicator for the new mode.
            if (AppSettingsHelper.Product == ProductCode.OP30)
            {
                _activePane.SetOP30Mapping(newMode);

                _activePane.SetMenuModeIndicator(newMode);
            }
        }
        #endregion


        /// <summary>
        /// Sets all quick-key page indices back to the first page of each sequence.
        /// </summary>
        internal void ResetAllSequences()
        {
            // Reset Current Sequence Pages
            _currentQKChartPageIndex = 0;
            _currentQKRadarPageIndex = 0;
            _currentQKEchoPageIndex = 0;
        }

        /// <summary>
        /// Choosing a page in one sequence resets the other two to their first page. The id must be
        /// 0 to 2, because it indexes a three-page array when ShowQKPage runs.
        /// </summary>
        internal void SelectSpecificQKPage(QuickKeySequence sequenceID, int id, bool show)
        {
            _currentSequenceID = sequenceID;

            switch (_currentSequenceID)
            {
                case QuickKeySequence.Chart:
                    _currentQKRadarPageIndex = 0;
                    _currentQKEchoPageIndex = 0;
                    _currentQKChartPageIndex = id;
                    break;
                case QuickKeySequence.Radar:
                    _currentQKChartPageIndex = 0;
                    _currentQKEchoPageIndex = 0;
                    _currentQKRadarPageIndex = id;
                    break;
                case QuickKeySequence.Echo:
                    _currentQKChartPageIndex = 0;
                    _currentQKRadarPageIndex = 0;
                    _currentQKEchoPageIndex = id;
                    break;
            }

            if (show)
                ShowQKPage();
        }

        /// <summary>
        /// Closes the active pane's dialogs and resumes playback, closing any selector dialog
        /// through RestoreView. It then loads the indexed page of the current sequence; a sequence
        /// value not listed loads nothing.
        /// </summary>
        internal void ShowQKPage()
        {
            _activePane.CloseAllDialogs();

            ResumePlayBack();

            if (_activePane is ButtonMatrixPaneForm)
            {
                RestoreView();
            }

            switch (_currentSequenceID)
            {
                case QuickKeySequence.Chart:
                    // Sim02, Sim03, Sim04
                    ChangeCurrentPage(_QKChartPageIDs[_currentQKChartPageIndex], false, true, false);
                    break;
                case QuickKeySequence.Radar:
                    // Sim05, Sim06, Sim07
                    ChangeCurrentPage(_QKRadarPageIDs[_currentQKRadarPageIndex], false, true, false);
                    break;
                case QuickKeySequence.Echo:
                    // Sim08, Sim09, Sim10
                    ChangeCurrentPage(_QKEchoPageIDs[_currentQKEchoPageIndex], false, true, false);
                    break;
            }
        }

        /// <summary>
        /// PreserveView
        /// </summary>
        /// <remarks>
        /// Preserves the Display Layout and current pane settings so that the views can be reset if we cancel
        /// a dialog box
        /// </remarks>
        public void PreserveView()
        {
            _preservedLayout = this._currentLayout;
            _preservedCurrentPanePosition = _activePane.PanePosition;
        }

        /// <summary>
        /// MinimizeActivePane
        /// </summary>
        /// <remarks>
        /// Not called ToggleActivePaneMaximized because sometimes we need to minimize without toggle happening
        /// </remarks>
        public void MinimizeActivePane()
        {
            if (_activePane != null && _activePane.PaneIsMaximized)
            {
                ToggleActivePaneMaximized();
            }
        }

        /// <summary>
        /// MaximizeActivePane
        /// </summary>
        /// <remarks>
        /// Not called ToggleActivePaneMaximized because sometimes we need to maximize without toggle happening
        /// </remarks>
        public void MaximizeActivePane()
        {
            if (_activePane != null && !_activePane.PaneIsMaximized)
            {
                ToggleActivePaneMaximized();
            }
        }

        /// <summary>
        /// Forces the menu visible and notifies the active pane. With no dialog open, playback is
        /// paused, the view preserved and the change-pane dialog shown. From the application
        /// selector, the setup dialog closes if it is open, otherwise the display dialog opens.
        /// From the page selector, the dialog closes.
        /// </summary>
        internal void HandleDisplayButtonStateChanged()
        {
            MenuVisible = true;

            _activePane.NotifyDisplay();
            _activePane.CloseAllDialogs();
            this.DisplayButtonAction();

            if (this._dialogPane == null)
            {
                this.PausePlayback();
                this.PreserveView();

                ShowNamedDialog(CHANGE_PANE_DIALOG);
            }
            else
            {
                if (this._dialogPane is AppSelectorPaneForm)
                {
                    AppSelectorPaneForm appSelector = (AppSelectorPaneForm)_dialogPane;
                    if (appSelector.SystemSetupDialogOpen)
                    {
                        appSelector.CloseSystemSetupDialog();
                    }
                    else
                    {
                        ShowNamedDialog(DISPLAY_DIALOG);
                    }
                }
                else
                {
                    if (this._dialogPane is PageSelectorPaneForm)
                    {
                        this.RestoreView();
                        this.ResumePlayBack();
                    }
                }
            }
        }

        /// <summary>
        /// Tells the active pane about the alarms button and closes its dialogs.
        /// </summary>
        internal void HandleAlarmsButtonStateChanged()
        {
            _activePane.NotifyAlarms();
            _activePane.CloseAllDialogs();
        }

        public void RestoreView()
        {
            RestoreView(null);
        }


        /// <summary>
        /// With null, this is a full restore: the dialog pane is removed, the preserved layout
        /// reapplied, pending reload requests replayed, and the preserved slot reactivated. With a
        /// list, it only re-requests in place each slot whose pane has one of the listed types.
        /// </summary>
        private void RestoreView(ApplicationType[] typesToRestore)
        {
            if (typesToRestore == null)
            {
                RemoveDialogPane();

                // Restore the settings to the state preserved when the method PreserveView() 
                // was called
                this._currentLayout = this._preservedLayout;
                _paneLayoutManager.SetDisplayLayout(_currentLayout);

                #region "Reload Panes that have been dynamically updated"

                for (int loop = 0; loop < this._appsToReload.Length; loop++)
                {
                    if (this._appsToReload[loop] != null)
                    {
                        ChangePaneContentsEventArgs args = this._appsToReload[loop];

                        // remove activated app to prevent it going to the change pane dialog if we were doing 
                        //    a force restore
                        if (_temporarilyDisabled.Count == 0)
                            this._appsToReload[loop] = null;

                        this.ChangePaneContents(null, args);
                    }
                }

                this._appsToReload.Initialize();

                #endregion

                // If the preserved slot is now empty, the first occupied slot is activated and
                // remembered instead. With all slots empty, the active pane is left as it was.
                PaneBaseControl newActivePane = this._panes[_preservedCurrentPanePosition];
                if (newActivePane == null)
                {
                    for (int loop = 0; loop < this._panes.Length; loop++)
                    {
                        newActivePane = this._panes[loop];
                        if (newActivePane != null)
                        {
                            this._preservedCurrentPanePosition = loop;
                            break;
                        }
                    }
                }
                if (newActivePane != null)
                    this.SetActivePane(newActivePane);
            }
            else
            {
                // Reload panes which should not have been removed
                foreach (ApplicationType type in typesToRestore)
                {
                    for (int loop = 0; loop < this._panes.Length; loop++)
                    {
                        PaneBaseControl pane = this._panes[loop];
                        if (pane != null && pane.ApplicationType == type)
                        {
                            ChangePaneContentsEventArgs args = new ChangePaneContentsEventArgs(type, loop);
                            this.ChangePaneContents(null, args);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Results are grouped by the order of the requested types, then by slot. A type listed
        /// twice yields its panes twice.
        /// </summary>
        public PaneBaseControl[] FindPanes(ApplicationType[] appTypes)
        {
            List<PaneBaseControl> foundAppPanes = new List<PaneBaseControl>(_panes.Length);
            foreach (ApplicationType theAppType in appTypes)
            {
                for (int loop = 0; loop < this._panes.Length; loop++)
                {
                    PaneBaseControl pane = this._panes[loop];
                    if (pane != null && pane.ApplicationType == theAppType)
                        foundAppPanes.Add(pane);
                }
            }
            return foundAppPanes.ToArray();
        }


        public PaneBaseControl[] FindPanes(ApplicationType appType)
        {
            List<PaneBaseControl> foundAppPanes = new List<PaneBaseControl>(_panes.Length);
            for (int loop = 0; loop < this._panes.Length; loop++)
            {
                PaneBaseControl pane = this._panes[loop];
                if (pane != null && pane.ApplicationType == appType)
                    foundAppPanes.Add(pane);
            }
            return foundAppPanes.ToArray();
        }


        /// <summary>
        /// Shows the Named Dialog
        /// </summary>
        /// <remarks>
        /// Changes the display to show just one pane in the middle the dialog name and th panes
        /// passed in as array of PaneArgs
        /// </remarks>
        private void ShowNamedDialog(string newDialog)
        {
            SharedModuleManager.UIModeHandler.SetMenuModeAndNotify();

            SuspendLayout();

            Dictionary<string, string> settings = PageDataController.Instance.GetAllSettingsForPage(newDialog);

            this._currentLayout = (DisplayType)Enum.Parse(typeof(DisplayType), settings["DisplayType"]);
            _paneLayoutManager.SetDisplayLayout(_currentLayout);

            ChangePaneContentsEventArgs args = null;

            foreach (KeyValuePair<string, string> pair in settings)
            {
                string key = pair.Key;
                if (key != "DisplayType" && key != "PageTitle" && key != "ShowInstrumentsBar")
                {
                    args = new ChangePaneContentsEventArgs(Convert.ToInt32(key));
                    ConvertDelimitedStringToPaneContentArgs(pair.Value, ref args);
                }
            }

            PaneBaseControl paneToAdd = GetPaneForType(new ChangePaneContentsEventArgs(args.Application, args.ApplicationSubType, args.View, 0));
            paneToAdd.CurrentTheme = _currentTheme;

            paneToAdd.Cursor = _defaultPaneCursor;

            ((ButtonMatrixPaneForm)paneToAdd).AddButtonStateChangedEventHandler(new MultiChangedEventHandler(PaneContentManager_ButtonStateChanged));

            //add the controls to the main form
            _mainForm.Controls.Add(paneToAdd);

            paneToAdd.PanePosition = 0;

            RemoveDialogPane();
            this._dialogPane = paneToAdd;

            _paneLayoutManager.ApplySizeAndLocationToPane(paneToAdd);

            PaneBaseControl oldActivePane = this._activePane;

            SetActivePane(_dialogPane);

            // Some Dialogs need extra messages sent to them when they are activated
            if (paneToAdd is PageSelectorPaneForm)
            {
                // The page selector gets the live slots, the current page ID, the preserved layout
                // and the bar state. Its save button is disabled when the current page has an
                // empty title, for example the factory page, if its title is empty.
                paneToAdd.ApplicationMenu.SetCurrentPanel("MainPanel");
                // Handle the Current Page button showing
                PageSelectorPaneForm pageSelector = (PageSelectorPaneForm)paneToAdd;
                pageSelector.Panes = this._panes;
                pageSelector.AppPageID = this._currentPageID;
                pageSelector.AppPageLayout = this._preservedLayout;
                pageSelector.InstrumentsBarOn = this._showInstrumentsBar;
                pageSelector.ApplicationMenu.GetButton("btnSaveCurrentPage").State = _currentPageTitle.Length == 0 ? ButtonState.Disabled : ButtonState.Active;
            }
            else if (paneToAdd is AppSelectorPaneForm)
            {
                SetShowMenuButtonLabel(paneToAdd);

                // Handle the Theme button
                string[] themeList = ThemeController.Instance.GetAvailableThemeList();
                int themeIndex = 0;
                if (themeList != null)
                {
                    for (int loop = 0; loop < themeList.Length; loop++)
                    {
                        if (themeList[loop] == this._currentTheme.Name)
                        {
                            themeIndex = loop;
                            break;
                        }
                    }
                }

                paneToAdd.ApplicationMenu.GetButton("btnPalette").CurrentSelectedChildIndex = themeIndex;

                paneToAdd.ApplicationMenu.GetButton("btnFullPane").CurrentSelectedChildIndex = 0;


                //set the default pane button and the instrument bar button colors
                bool preserveInsBar = (_preservedCurrentPanePosition != -1
                        && _preservedCurrentPanePosition == _paneNumberOfInstrumentsBar);

                paneToAdd.ApplicationMenu.GetButton("btnCurrentPane").State = (preserveInsBar) ? ButtonState.Disabled : ButtonState.Active;

                paneToAdd.ApplicationMenu.GetButton("btnCurrentPane").CurrentSelectedChildIndex = 1;

                paneToAdd.DialogLocation = SingletonApplicationContext.MainForm.PointToScreen(new Point(0, _mainForm.TopMenuHeight));

                AppSelectorPaneForm appSelectorPaneForm = (AppSelectorPaneForm)paneToAdd;
                appSelectorPaneForm.ChangePaneMode = "FullPane";
                appSelectorPaneForm.ShowDevelopmentData += new EventHandler(ShowDevelopmentData);
                appSelectorPaneForm.CurrentPanes = _panes;
                appSelectorPaneForm.ActivePane = oldActivePane;
                appSelectorPaneForm.SetApplicationAvailability();
            }

            paneToAdd.Show();

            ResumeLayout();
        }

        /// <summary>
        /// Stores the translated message and the machine name joined by '|', then marks Chart and
        /// Chart3D disabled and swaps their slots for unavailable panes. Finally it suspends the 3D
        /// chart, tides and chart handlers, deleting the tides file first.
        /// </summary>
        public void SuspendChartRelatedCode(string msgID, string machine)
        {
            // make this pane unavailable
            _currentMessage = LT.Get(msgID) + '|' + machine;
            ApplicationType[] toRemove = new ApplicationType[] {
                ApplicationType.Chart,
                ApplicationType.Chart3D
            };
            _temporarilyDisabled.AddRange(toRemove);
            this.ReplacePanes(toRemove);

            // kill Chart3DManager as well.
            SharedModuleManager.Chart3DHandler.Suspend();

            // kill Chart and Tide data manager processes now.
            SharedModuleManager.TidesHandler.DeleteTidesFile();
            SharedModuleManager.TidesHandler.Suspend();
            SharedModuleManager.ChartHandler.Suspend();
        }

        #region application manager
        /// <summary>
        /// Registered with the event mediator. For a chart database reload, the originating machine
        /// deletes the tides file and exits with the LoadChartManager code, while other machines
        /// suspend chart code with the given message. A reboot request restarts every machine
        /// except the originator.
        /// </summary>
        [EventHandler(typeof(ApplicationManagementEventArgs), true)]
        private void OnApplicationManagement(AppManagementEvent ev, params object[] obj)
        {
            // Log and Traces all app management commands to allow for diagnostic abilities.
            TraceLogFilter.WriteLine(TraceLevel.Info, "## AppEv {0} obj {1}", ev, ((obj == null || obj.Length == 0) ? "Null" : obj[0].ToString()));

            switch (ev)
            {
                case AppManagementEvent.ChartDBReload:
                    String startMachine = obj[0] as String;
                    String msg = obj[1] as String;
                    if (startMachine == Environment.MachineName)
                    {
                        // cleanup tides file
                        SharedModuleManager.TidesHandler.DeleteTidesFile();
                        NavSuiteStartup.Instance.ExitCode = NavsuiteExitCodes.LoadChartManager;
                        NavSuiteStartup.Instance.PerformShutdown();
                        NavSuiteStartup.Instance.ExitApp();
                    }
                    else
                        SuspendChartRelatedCode(msg, startMachine);
                    break;
                case AppManagementEvent.RebootNavSuite:
                    String machine = obj[0] as String;
                    if (machine != Environment.MachineName)
                    {
                        AppRestarter.Instance.RequestApplicationRestart(true);
                    }
                    return;
                // On shutdown the master broadcasts RebootNavSuiteAll, which powers every node
                // down, and any other node powers down directly.
                case AppManagementEvent.ShutdownNavSuite:
                    if (ServerStatusTracking.NodeConfigHelper.Instance.IsMaster)
                    {

                        EventMediatorFacade.Publish(new ApplicationManagementEventArgs(AppManagementEvent.RebootNavSuiteAll, new object[] { }));
                        return;
                    }
                    else
                    {
                        NavSuiteStartup.Instance.PowerDown();
                        return;
                    }
                case AppManagementEvent.RebootNavSuiteAll:
                    NavSuiteStartup.Instance.PowerDown();
                    return;
                case AppManagementEvent.MOB:
                    // Initiate MOB on all Nodes.
                    NotifyMOB();
                    return;
            }
        }

        #endregion application manager

        /// <summary>
        /// Closes the selector dialog and resumes playback before the active pane shows its test
        /// value input form.
        /// </summary>
        private void ShowDevelopmentData(object sender, EventArgs e)
        {
            this.RestoreView();
            ResumePlayBack();
            _activePane.ShowTestValuesInputform();
        }


        /// <summary>
        /// While the application selector is open, every occupied slot is queued for reload on the
        /// next RestoreView instead of redrawing now. On the factory page with a saved full-pane
        /// request, that request is replayed exactly as HandleAppSelectorButton does. Otherwise the
        /// current page is rebuilt by force.
        /// </summary>
        public void RedisplayCurrentPage()
        {
            if (_dialogPane != null && _dialogPane.GetType() == typeof(AppSelectorPaneForm))
            {
                // fudge to get around bug where selecting display with a save document open
                // causes an incorrect current pane
                for (int loop = 0; loop < _panes.Length; loop++)
                {
                    if (_panes[loop] != null)
                    {
                        PaneBaseControl current = _panes[loop];
                        _appsToReload[loop] = new ChangePaneContentsEventArgs(current.ApplicationType, current.PaneSubType, current.PaneSubSubType, loop);
                    }
                }
            }
            else
            {
                // if we're on fullpane
                if (_currentPageID == FACTORY_PAGE && _savedStateData != null && _savedStateData.Length == 5)
                {
                    // Do non Sim Applications changes went back to FullPane
                    ChangeCurrentPage(FACTORY_PAGE, false, false, false);
                    int maxPaneNumber = _panes.Length;
                    if (_paneNumberOfInstrumentsBar != -1)
                        maxPaneNumber = _paneNumberOfInstrumentsBar;

                    for (int loop = 0; loop < maxPaneNumber; loop++)
                    {
                        // dont remove the instrument bar
                        if (loop != _paneNumberOfInstrumentsBar)
                            RemoveOldPane(loop, _panes);
                    }

                    if (_paneNumberOfInstrumentsBar != -1 && _paneNumberOfInstrumentsBar != 1)
                    {
                        // shift the instrument bar to pane number 2
                        _panes[1] = _panes[_paneNumberOfInstrumentsBar];
                        _panes[_paneNumberOfInstrumentsBar] = null;
                        _paneNumberOfInstrumentsBar = 1;

                        if (_panes[_paneNumberOfInstrumentsBar] != null)
                            _panes[_paneNumberOfInstrumentsBar].PanePosition = 1;
                    }
                    if (_savedStateData.Length > 3)
                    {
                        ChangeThePaneContents(_savedStateData[1] + "|" + _savedStateData[2] + "|" + _savedStateData[3]);
                    }
                    if (_paneNumberOfInstrumentsBar != -1 && _panes[_paneNumberOfInstrumentsBar] != null)
                        _panes[_paneNumberOfInstrumentsBar].BringToFront();

                    ResumePlayBack();
                }
                else
                {
                    ChangeCurrentPage(_currentPageID, true, true, true);
                }
            }
        }


        /// <summary>
        /// Rebuilds when forced, when the page differs from the current one, or when contents are
        /// marked changed. Otherwise it only restores the view if asked and toggles maximized state
        /// when a pane is recorded as maxed. Page settings hold DisplayType, PageTitle,
        /// ShowInstrumentsBar and one entry per slot number. A null page does nothing.
        /// </summary>
        internal void ChangeCurrentPage(string newPage, bool needRestore, bool getPanes, bool forceRedisplay)
        {
            if (newPage == null)
                return;
            if ((forceRedisplay || _currentPageID != newPage || _haveChangedPaneContents))
            {
                _haveChangedPaneContents = false;
                SuspendLayout();

                this._currentPageID = newPage;

                Dictionary<string, string> settings = PageDataController.Instance.GetAllSettingsForPage(newPage);

                _currentLayout = (DisplayType)Enum.Parse(typeof(DisplayType), settings["DisplayType"]);

                // The preserved layout follows the page so that a later RestoreView returns to
                // this page's layout.
                this._preservedLayout = this._currentLayout;

                // BUG360092 fix - support '&' in string
                this._currentPageTitle = LT.GetOptional(settings["PageTitle"]);

                bool showInstruments = Boolean.Parse(settings["ShowInstrumentsBar"]);

                // Never change the Instrument Bar's pane for factory and always ensure visibility is off and there
                //     is no pane open for the instrument bar
                if (this._currentPageID != FACTORY_PAGE)
                {
                    ShowInstrumentsBar = showInstruments;
                    if (!ShowInstrumentsBar)
                    {
                        if (_paneNumberOfInstrumentsBar != -1 && _panes[_paneNumberOfInstrumentsBar] != null)
                            RemoveOldPane(_paneNumberOfInstrumentsBar, _panes);
                        _paneNumberOfInstrumentsBar = -1;
                    }
                }

                _paneLayoutManager.SetDisplayLayout(_currentLayout);

                // Any maximized pane is restored before the slots change.
                _paneNumberOfMaxedPane = -1;
                MinimizeActivePane();

                //if the user has scrolled down the changepane dialog box
                //there is no point in getting the panes for that view as that view is not being displayed
                if (getPanes)
                {
                    GetPanesForPage(newPage, settings);
                }
                else
                {
                    // If we are not re-getting panes and we are not showing the instruments bar then shutdown any pane that may be in the instruments bar option for factory
                    int panesForThisPage;

                    switch (_currentLayout)
                    {
                        case DisplayType.DisplayType_Side_by_Side:
                            panesForThisPage = 1;
                            break;
                        case DisplayType.DisplayType_Three_Split:
                            panesForThisPage = 2;
                            break;
                        case DisplayType.DisplayType_Large_Small:
                        case DisplayType.DisplayType_Four_Split:
                            panesForThisPage = 3;
                            break;
                        default:
                            panesForThisPage = 0;
                            break;
                    }

                    if (_showInstrumentsBar)
                        panesForThisPage++;
                    else
                    {
                        if (_paneNumberOfInstrumentsBar != -1 && _panes[_paneNumberOfInstrumentsBar] != null)
                            RemoveOldPane(_paneNumberOfInstrumentsBar, _panes);
                        _paneNumberOfInstrumentsBar = -1;
                    }

                    for (int loop = _panes.Length - 1; loop > panesForThisPage; loop--)
                    {
                        if (_panes[loop] != null && loop != this._paneNumberOfInstrumentsBar)
                            RemoveOldPane(loop, _panes);
                    }
                }

                // Slot 0 becomes active after a rebuild. It must be occupied, or SetActivePane
                // throws.
                SetActivePane(_panes[0]);

                ResumeLayout();
                return;
            }

            if (needRestore)
            {
                RestoreView();
                ResumePlayBack();
            }

            if (_paneNumberOfMaxedPane != -1)
            {
                ToggleActivePaneMaximized();
            }
        }

        /// <summary>
        /// The max/min button is hidden when the active pane is the bar, when the bar sits in slot
        /// 1, in single layout, and while a dialog is active.
        /// </summary>
        private void SetMaxMinButtonVisibility()
        {
            if (this._activePane.PanePosition == _paneNumberOfInstrumentsBar || this._paneNumberOfInstrumentsBar == 1
                || _currentLayout == DisplayType.DisplayType_Single || this._activePane is ButtonMatrixPaneForm)
                _mainForm.HideMaxMinButton();
            else
                _mainForm.ShowMaxMinButton();
        }

        private void SetMaxMinButtonText()
        {
            if (ActivePane.PaneIsMaximized)
                _mainForm.SetMaxMinButtontext("Minimise");
            else
                _mainForm.SetMaxMinButtontext("Maximise");
        }

        /// <summary>
        /// Clears every slot from the highest down, places each slot entry from the page settings,
        /// then adds the bar at the first free slot when it is shown. Each placement activates its
        /// pane, so the last one placed ends up active until the caller reactivates slot 0.
        /// </summary>
        private void GetPanesForPage(string viewRequested, Dictionary<string, string> settings)
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "In Get Panes For View - for view {0}", viewRequested);

            ChangePaneContentsEventArgs args = null;

            for (int loop = _panes.Length - 1; loop > -1; loop--)
            {
                if (_panes[loop] != null)
                    RemoveOldPane(loop, _panes);
            }

            foreach (KeyValuePair<string, string> pair in settings)
            {
                string key = pair.Key;
                if (key != "DisplayType" && key != "PageTitle" && key != "ShowInstrumentsBar")
                {
                    args = new ChangePaneContentsEventArgs(Convert.ToInt32(key));
                    ConvertDelimitedStringToPaneContentArgs(pair.Value, ref args);

                    ChangePaneContents(this, args);
                }
            }


            // If the show instruments bar parameter is set then add it as well - it is not dispalyed in the pages
            //     form
            if (_showInstrumentsBar)
            {
                args = new ChangePaneContentsEventArgs(ApplicationType.Instrument, "Bar", this.GetFirstAvailablePanePosition());
                ChangePaneContents(this, args);
            }
            else
            {
                if (_paneNumberOfInstrumentsBar != -1 && _panes[_paneNumberOfInstrumentsBar] != null)
                    RemoveOldPane(_paneNumberOfInstrumentsBar, _panes);

                _paneNumberOfInstrumentsBar = -1;
            }
        }

        /// <summary>
        /// Returns the lowest empty slot index, or -1 when all five are occupied.
        /// </summary>
        private int GetFirstAvailablePanePosition()
        {
            for (int loop = 0; loop < _panes.Length; loop++)
            {
                if (_panes[loop] == null)
                    return loop;
            }
            return -1;
        }


        /// <summary>
        /// Maximizing a pane restores any other maximized pane first, records the pane's slot and
        /// raises it above the rest. Restoring clears the record. The active pane is then re-laid
        /// out and the button text updated.
        /// </summary>
        public void ToggleActivePaneMaximized()
        {
            _activePane.PaneIsMaximized = !_activePane.PaneIsMaximized;

            if (_activePane.PaneIsMaximized)
            {
                foreach (PaneBaseControl pane in _panes)
                {
                    if (pane != null && pane != _activePane && pane.PaneIsMaximized)
                    {
                        // Set display pane state
                        pane.PaneIsMaximized = false;

                        // Change pane position
                        _paneLayoutManager.ApplySizeAndLocationToPane(pane);
                    }
                }

                _paneNumberOfMaxedPane = _activePane.PanePosition;

                _activePane.BringToFront();
            }
            else
            {
                _paneNumberOfMaxedPane = -1;
            }

            _paneLayoutManager.ApplySizeAndLocationToPane(_activePane);

            SetMaxMinButtonText();
        }

        /// <summary>
        /// Restores the given pane to its normal size and clears the maxed-slot record, whichever
        /// pane was maxed.
        /// </summary>
        public void SetNonActivePaneMinimized(PaneBaseControl paneToSet)
        {
            paneToSet.PaneIsMaximized = false;
            _paneNumberOfMaxedPane = -1;

            _paneLayoutManager.ApplySizeAndLocationToPane(paneToSet);
            SetMaxMinButtonText();
        }

        /// <summary>
        /// True raises the black background panel over the panes; false sends it behind them.
        /// SuspendLayout and ResumeLayout use this to cover the panes while they change.
        /// </summary>
        public bool ShowBackground
        {
            set
            {
                if (value)
                    _backGroundPanel.BringToFront();
                else
                    _backGroundPanel.SendToBack();
            }
        }

        /// <summary>
        /// The first field names the application, and a second field is used as both subtype and
        /// view; further fields are ignored. For example, "Radar|Night" sets Radar with subtype and
        /// view both "Night". An unknown application name makes Enum.Parse throw.
        /// </summary>
        private void ConvertDelimitedStringToPaneContentArgs(string stringToConvert, ref ChangePaneContentsEventArgs args)
        {
            if (args == null)
                args = new ChangePaneContentsEventArgs();

            string[] arrayArgs = stringToConvert.Split('|');
            if (arrayArgs.Length > 0)
            {
                args.Application = (ApplicationType)Enum.Parse(typeof(ApplicationType), arrayArgs[0]);
                if (arrayArgs.Length > 1)
                {
                    args.ApplicationSubType = arrayArgs[1];
                    args.View = arrayArgs[1];
                }
            }
        }


        /// <summary>
        /// For a disabled application the caller's args are rewritten to the unavailable subtype
        /// with the current message before the application delivers its pane. The pane gets this
        /// manager, the theme and a dialog location at the top middle of the layout, and its events
        /// are hooked only once.
        /// </summary>
        public PaneBaseControl GetPaneForType(ChangePaneContentsEventArgs args)
        {
            // inform the pane regarding the availability of its apps
            if (_temporarilyDisabled.Contains(args.Application))
            {
                args.ApplicationSubType = "_UNAVAILABLE_";
                args.View = _currentMessage;
            }

            // get the app.
            ApplicationBase app = ApplicationManager.Instance.GetApplication(args.Application);
            PaneBaseControl Pane = app.DeliverPane(args);
            Pane.ContentControl = this;
            Pane.CurrentTheme = this._currentTheme;

            Pane.DialogLocation = SingletonApplicationContext.MainForm.PointToScreen(_paneLayoutManager.GetAPaneLocation(PanePosition.TopMiddle));

            if (!Pane.HookedUpToEvents)
                HookUpEvents(app, Pane, _currentTheme);

            return Pane;
        }


        /// <summary>
        /// Hands the pane back to its application, if the application manager knows one for its
        /// type.
        /// </summary>
        private void FinishWithPane(PaneBaseControl paneFinishedWith)
        {
            ApplicationType appType = paneFinishedWith.ApplicationType;
            ApplicationBase App = ApplicationManager.Instance.GetApplication(appType);

            if (App != null)
            {
                App.FinishedWithPane(paneFinishedWith);
            }
        }

        /// <summary>
        /// Each pane's controller gets its own menu controller, on which the application menu and
        /// dialogs are set up. The pane is marked hooked even when it has no controller, so the
        /// setup is not retried.
        /// </summary>
        private void HookUpEvents(ApplicationBase App, PaneBaseControl Pane, Theme currentTheme)
        {
            ControllerBase controller = Pane.Controller;
            if (controller != null)
            {
                controller.HookUpEvents();

                // create an app menu controller and hook up menu option events
                MenuController appMenuController = new MenuController(currentTheme);

                controller.SetUpApplicationMenu(appMenuController);
                controller.SetUpDialogs(appMenuController);
            }

            Pane.HookedUpToEvents = true;
        }

        /// <summary>
        /// Puts the described content into the active pane's slot. One to three '|'-separated
        /// fields are accepted, for example "Chart||" splits into three fields with an empty
        /// subtype and view. Any other count skips the change, but the contents are still marked
        /// changed and the menu is refreshed.
        /// </summary>
        public void ChangeThePaneContents(string newPaneContents)
        {
            String[] stateDataSplit = newPaneContents.Split('|');

            ChangePaneContentsEventArgs args = new ChangePaneContentsEventArgs();
            args.PaneNumber = _activePane.PanePosition;

            bool stateDataOK = true;
            switch (stateDataSplit.Length)
            {
                case 1:
                    args.Application = (ApplicationType)Enum.Parse(typeof(ApplicationType), stateDataSplit[0]);
                    break;
                case 2:
                    args.Application = (ApplicationType)Enum.Parse(typeof(ApplicationType), stateDataSplit[0]);
                    args.ApplicationSubType = stateDataSplit[1];
                    break;
                case 3:
                    args.Application = (ApplicationType)Enum.Parse(typeof(ApplicationType), stateDataSplit[0]);
                    args.ApplicationSubType = stateDataSplit[1];
                    args.View = stateDataSplit[2];
                    break;
                default:
                    stateDataOK = false;
                    break;
            }

            if (stateDataOK)
            {
                this.ChangePaneContents(this, args);
            }

            _haveChangedPaneContents = true;

            SetMenuVisibility();

        }

        private void SuspendLayout()
        {
            _mainForm.SuspendLayout();
            ShowBackground = true;
        }

        private void ResumeLayout()
        {
            this._mainForm.ResumeLayout();
            ShowBackground = false;
        }


        private void ChangePaneContents(object sender, ChangePaneContentsEventArgs e)
        {
            ChangePaneContents(sender, e, true);
        }


        /// <summary>
        /// Places the requested content in slot e.PaneNumber. It keeps the slot's maximized state,
        /// records the bar slot, and removes the old pane, which is either cached or handed back. A
        /// cached pane under the same key is reused if the application is available, otherwise a
        /// fresh pane is fetched. The pane is then added to the form and laid out, and is activated
        /// unless activate is false.
        /// </summary>
        private void ChangePaneContents(object sender, ChangePaneContentsEventArgs e, bool activate)
        {
            // Very important to suspend - to prevent multiple live desktop events and to allow anchoring to occur
            SuspendLayout();
            int PaneNumber = e.PaneNumber;

            bool wasMaximized = false;
            if (_panes[PaneNumber] != null)
            {
                wasMaximized = _panes[PaneNumber].PaneIsMaximized;
            }

            // Remember which pane number the instrument bar is in
            if (e.Application == ApplicationType.Instrument && e.ApplicationSubType == "Bar")
                _paneNumberOfInstrumentsBar = PaneNumber;

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "In Change Pane Contents - requesting {0}", e.Application);

            PaneBaseControl Pane = null;
            RemoveOldPane(PaneNumber, _panes);

            // work out what to get from the volatile panes
            String volatileControlKey = e.Application.ToString() + e.ApplicationSubType + e.View;

            // if we are requesting the dvd video screen
            if (e.Application == ApplicationType.DVDVideoScreen)
            {
                // close down the hdd
                String volatileControlKeyHdd = ApplicationType.HardDiscVideoScreen.ToString();
                if (_volatilePaneCache != null && _volatilePaneCache.Contains(volatileControlKeyHdd))
                {
                    PaneBaseControl cachedHddPane = (PaneBaseControl)_volatilePaneCache[volatileControlKeyHdd];
                    _volatilePaneCache.Remove(volatileControlKeyHdd);
                    cachedHddPane.Dispose();
                }
            }
            ChangePaneContentsEventArgs eArgs = new ChangePaneContentsEventArgs(e.Application, e.ApplicationSubType, e.View, PaneNumber);

            ApplicationBase appBase = ApplicationManager.Instance.GetApplication(eArgs.Application);
            AppUnavailableReason reason = appBase.GetAppUnavailableReason(eArgs);
            eArgs.AppUnavailableReason = reason;

            // A cached volatile pane is reused only when the app is available. The cache entry is
            // dropped either way, because the pane is now in use or replaced (and then disposed).
            if (_volatilePaneCache != null && _volatilePaneCache.Contains(volatileControlKey))
            {
                PaneBaseControl pControl = (PaneBaseControl)_volatilePaneCache[volatileControlKey];
                // When the application is unavailable, the cached pane is disposed and a fresh
                // pane, built for the unavailable state, is used instead.
                if (reason == AppUnavailableReason.NONE)
                {
                    Pane = pControl;
                }
                else
                {
                    Pane = GetPaneForType(eArgs);
                    pControl.Dispose();
                }
                _volatilePaneCache.Remove(volatileControlKey);
            }
            else
            {
                Pane = GetPaneForType(eArgs);
            }

            // Bug 361366
            SoftKeyMenu appMenu = Pane.ApplicationMenu;
            appMenu.KeyDefaultButtonNormalBackgroundImage = "RightMenuBtnDefaultActiveUp";
            appMenu.KeyDefaultButtonMouseDownBackgroundImage = "RightMenuBtnDefaultActiveDown";
            appMenu.KeyDefaultButtonInactiveBackgroundImage = "RightMenuBtnDefaultInactive";
            appMenu.KeyDefaultButtonMouseHoverBackgroundImage = "RightMenuBtnDefaultSelected";

            Pane.Cursor = this._defaultPaneCursor;

            // Add the Pane to the form.
            _mainForm.Controls.Add(Pane);

            Pane.PanePosition = PaneNumber;
            Pane.PaneIsMaximized = wasMaximized;

            // Add it to the panes collection
            _panes[PaneNumber] = Pane;

            // Apply the size & Location to the pane
            _paneLayoutManager.ApplySizeAndLocationToPane(Pane);

            // Volatile panes resume playback that was paused when they were cached.
            if (activate)
            {
                SetActivePane(Pane);
                if (PaneIsVolatile(Pane))
                    Pane.ResumePlaybackIfPaused();

                Pane.ActivatePane();
            }

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Completed Change Pane Contents");

            Pane.CurrentTheme = this._currentTheme;

            //BUG 229155
            HardDiscVideoPaneForm hddPane = Pane as HardDiscVideoPaneForm;
            // Hard-disc video panes report clicks on the video so that clicking one makes it the
            // active pane.
            if (hddPane != null)
                hddPane.VideoScreenClicked += new VideoScreenClickedDelegate(CurrentPaneVideoScreenClicked);

            // Very important to resume after the pane has been added to the form
            this.ResumeLayout();
            Pane.Show();
        }

        /// <summary>
        /// Passes the dialog pane as a one-element array at index 0, so a null dialog pane is
        /// skipped. Focus then returns to the main form.
        /// </summary>
        private void RemoveDialogPane()
        {
            RemoveOldPane(0, this._dialogPane);
            _dialogPane = null;
            _mainForm.Focus();
        }


        /// <summary>
        /// The side menu is removed first because it may be the outgoing pane's application menu.
        /// Volatile panes are cached under their type and subtype key, replacing any entry with the
        /// same key, and are paused and sent behind the others while staying on the form. Other
        /// panes are handed back to their application, cleaned up and removed from the form.
        /// </summary>
        private void RemoveOldPane(int paneNumber, params PaneBaseControl[] paneArray)
        {
            // Pane was destroyed in error.
            if (paneArray[paneNumber] == null) return;

            PaneBaseControl oldPane = null;

            _mainForm.UnHookAppMenuVisibleChangeEvent();
            _mainForm.MenuPanel.Controls.Remove(_mainForm.SideMenu);

            oldPane = paneArray[paneNumber];

            paneArray[paneNumber] = null;

            if (oldPane is ButtonMatrixPaneForm)
                ((ButtonMatrixPaneForm)oldPane).RemoveButtonStateChangedEventHandler(new MultiChangedEventHandler(PaneContentManager_ButtonStateChanged));

            if (oldPane is AppSelectorPaneForm)
            {
                AppSelectorPaneForm aspf = (AppSelectorPaneForm)oldPane;
                aspf.ShowDevelopmentData -= new EventHandler(ShowDevelopmentData);
                aspf.CloseSystemSetupDialog();
                aspf = null;

            }
            
            oldPane.PaneIsMaximized = false;

            if (PaneIsVolatile(oldPane))
            {
                HardDiscVideoPaneForm hddPane = oldPane as HardDiscVideoPaneForm;
                if (hddPane != null)
                    hddPane.VideoScreenClicked -= new VideoScreenClickedDelegate(CurrentPaneVideoScreenClicked);

                String volatileControlKey = oldPane.ApplicationType.ToString() + oldPane.PaneSubType + oldPane.PaneSubSubType;

                if (_volatilePaneCache == null)
                {
                    _volatilePaneCache = new HybridDictionary();
                }
                else
                {
                    if (_volatilePaneCache.Contains(volatileControlKey))
                        _volatilePaneCache.Remove(volatileControlKey);
                }

                _volatilePaneCache.Add(volatileControlKey, oldPane);

                oldPane.PausePlaybackIfPlaying();
                oldPane.SendToBack();
            }
            else
            {
                this.FinishWithPane(oldPane);
                oldPane.Cleanup();

                //remove the controls to the main form
                this._mainForm.Controls.Remove(oldPane);
            }
        }

        /// <summary>
        /// Swaps the docked side menu for the active pane's application menu. The visibility-change
        /// hook is removed before the swap and restored after it.
        /// </summary>
        private void DockTheMenus()
        {
            _mainForm.UnHookAppMenuVisibleChangeEvent();
            _mainForm.MenuPanel.Controls.Remove(_mainForm.SideMenu);

            _mainForm.SideMenu = _activePane.ApplicationMenu;

            _mainForm.MenuPanel.Controls.Add(_mainForm.SideMenu);

            _mainForm.HookUpAppMenuVisibleChangeEvent();
        }

        /// <summary>
        /// Re-docks the active pane's menu and shows or hides the menu panel. The display area is
        /// then recomputed, since the panel changes the room left for panes. Does nothing without
        /// an active pane.
        /// </summary>
        internal void SetMenuVisibility()
        {
            if (_activePane == null)
                return;

            DockTheMenus();

            if (_menuVisible)
            {
                this._mainForm.MenuPanel.BringToFront();
                this._mainForm.MenuPanel.Show();
                this._mainForm.SideMenu.BringToFront();
                this._mainForm.SideMenu.Show();
                this._mainForm.SideMenu.CurrentPanel.SetFocus();
            }
            else
            {
                this._mainForm.MenuPanel.Hide();
            }

            DisplayAreaSizeChanged();
            SetControlButtonState();
        }

        /// <summary>
        /// The main form's control button is allowed only in single layout with the menu visible
        /// and no instruments bar; every other case forces it hidden.
        /// </summary>
        private void SetControlButtonState()
        {
            bool forceHide;

            if (this._currentLayout == DisplayType.DisplayType_Single)
            {
                if (!_menuVisible)
                    forceHide = true;
                else
                {
                    if (_showInstrumentsBar)
                        forceHide = true;
                    else
                        forceHide = false;
                }
            }
            else
            {
                forceHide = true;
            }

            this._mainForm.SetControlButtonState(forceHide);
        }

        /// <summary>
        /// Showing the bar first restores the view, then adds the bar at the first free slot
        /// without activating it, and gives focus back to the previously active pane. Hiding
        /// assumes the bar is in the last occupied slot: for example, slots 0 to 2 occupied means
        /// slot 2 is removed, and with all slots full slot 4 is removed. Afterwards maximized panes
        /// are re-laid out for the new space.
        /// </summary>
        private void HandleShowHideInstrumentBar()
        {
            int destIndex = 0;

            SuspendLayout();

            if (ShowInstrumentsBar)
            {
                this.RestoreView();

                destIndex = this.GetFirstAvailablePanePosition();

                _paneLayoutManager.SetDisplayLayout(_currentLayout);

                PaneBaseControl oldPane = _activePane;

                ChangePaneContentsEventArgs args = new ChangePaneContentsEventArgs(ApplicationType.Instrument, "Bar", destIndex);

                ChangePaneContents(this, args, false);

                _panes[destIndex].BringToFront();

                SetActivePane(oldPane);

                Application.DoEvents();
            }
            else
            {
                int lastPanePos = GetFirstAvailablePanePosition();
                if (lastPanePos == -1)
                    destIndex = _panes.Length - 1;
                else
                    destIndex = lastPanePos - 1;

                if (_panes[destIndex] == _activePane)
                    SetActivePane(_panes[0]);

                _paneLayoutManager.SetDisplayLayout(_currentLayout);

                RemoveOldPane(destIndex, _panes);
                _paneNumberOfInstrumentsBar = -1;
            }

            SetControlButtonState();
            SetMenuVisibility();

            // Re-laying out a maximized pane is needed because the bar's space changed. The loop
            // stops at the first empty slot.
            for (int loop = 0; loop < _panes.Length; loop++)
            {
                PaneBaseControl pane = _panes[loop];
                if (pane == null)
                    break;
                if (pane.PaneIsMaximized)
                {
                    _paneLayoutManager.ApplySizeAndLocationToPane(pane);
                    SetActivePane(pane);
                }
            }

            ResumeLayout();
        }

        /// <summary>
        /// While a dialog is active, only the dialog pane is re-laid out, which leaves the hidden
        /// slots as they were.
        /// </summary>
        private void ResetAllPanesSizesAndLocations()
        {
            if (_activePane is ButtonMatrixPaneForm)
            {
                _paneLayoutManager.ApplySizeAndLocationToPane(_dialogPane);
            }
            else
            {
                for (int loop = 0; loop < _panes.Length; loop++)
                {
                    if (_panes[loop] != null)
                        _paneLayoutManager.ApplySizeAndLocationToPane(_panes[loop]);
                }
            }
        }

        /// <summary>
        /// Ignored while the bar itself is the active pane. Otherwise the flag is flipped and the
        /// bar pane is added or removed.
        /// </summary>
        internal void ToggleInstrumentsBarVisibility()
        {
            if (this.IsInstrumentBarActive)
                return;

            // Hide if its visible and show if its hidden
            this.ShowInstrumentsBar = !this.ShowInstrumentsBar;

            HandleShowHideInstrumentBar();
        }

        /// <summary>
        /// Flips the flag without redocking; callers refresh with SetMenuVisibility, as
        /// ToggleMenuVisibilityFromControlButton does. In the application selector, the menu button
        /// label is refreshed to show the sticky setting.
        /// </summary>
        internal void ToggleMenuVisibility()
        {
            _menuVisible = !_menuVisible;

            if (_activePane is AppSelectorPaneForm)
                SetShowMenuButtonLabel(_activePane);
        }

        /// <summary>
        /// The control-panel button shows "Menu|On" when the menu is sticky and "Menu|Auto"
        /// otherwise. These are the same values that the "Menu" case of the dialog handler reads
        /// back.
        /// </summary>
        private void SetShowMenuButtonLabel(PaneBaseControl pbc)
        {
            pbc.ApplicationMenu.GetButton("btnControlPanel").SetValue(StickyMenu ? "Menu|On" : "Menu|Auto");
        }

        internal void ToggleMenuVisibilityFromControlButton()
        {
            ToggleMenuVisibility();
            SetMenuVisibility();
        }
    }
}
