using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Dialog;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.DeviceManagement;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.UI;
using Torrimex.Navsuite.UICanvas;
using Welmelio.OP30;
using Welmelio.SimNet;

namespace Torrimex.Navsuite.Harness
{
    /// <summary>
    /// Keys, mouse, keypads and Ctrl shortcuts on the main window, given as Windows would give
    /// them: through the program's message filter (and, for keys it passes on, the form's own
    /// key event). Each scenario is a list of steps, one a tick; a step runs from the message
    /// queue, so modal windows it opens keep the steps going.
    /// </summary>
    internal static partial class Harness
    {
        private const int WM_MOUSEMOVE = 0x200, WM_LBUTTONDOWN = 0x201,
            WM_LBUTTONUP = 0x202, WM_RBUTTONUP = 0x205, WM_MOUSEWHEEL = 0x20A;

        private static List<Action> _keySteps;
        private static int _keyStep;
        private static bool _keysDone;
        private static NavEnumBox _units;
        private static KeyListener _keyListener;

        #region Scenarios

        /// <summary>
        /// Standard product, on the Chart and Radar page: tick/cross, zoom, pan/focus, enum box,
        /// F4-F7, keypad arrows and wheel, mouse, cursor hiding, input disabled, Ctrl shortcuts
        /// (Ctrl+Z last). What the panes are asked is read from their lines in the log.
        /// </summary>
        private static bool Scenario_keys()
        {
            return RunKeySteps(() => new List<Action>
            {
                ChartAndRadar,
                // Tick and cross: a pane dialog (Ctrl+M, test values) closes on tick, the report
                // (Ctrl+D, channel snapshot) on cross.
                () => { Say("activeAtStart", ActiveName()); Ctrl(Keys.M); },
                () => Say("ctrlMDialog", DialogTitle()),
                () => Key(Keys.Enter),
                () => Say("afterTick", DialogTitle()),
                () => Ctrl(Keys.D),
                () => Say("ctrlDDialog", DialogTitle()),
                // Quick access comes before the pane: cross closes it, the dialog stays.
                () => Up(Keys.F10),
                () => Say("quickAccessOpen", OpenForm("QuickAccessForm") != null),
                () => Key(Keys.Escape),
                () => { Say("quickAccessAfterCross", OpenForm("QuickAccessForm") != null); Say("dialogAfterCross", DialogTitle()); },
                () => Key(Keys.Escape),
                () => Say("afterCross", DialogTitle()),
                // Zoom and pan on the chart (a pane with a canvas); with Ctrl held an arrow moves the focus.
                () => { Key(Keys.Add); Key(Keys.Subtract); Key(Keys.Right); Say("chartZoom", Logged("Chart", "zoom in") + "," + Logged("Chart", "zoom out")); Say("chartPan", Logged("Chart", "pan Right") + "," + Logged("Chart", "pan end")); },
                () => { Down(Keys.ControlKey); Key(Keys.Down); Up(Keys.ControlKey); Say("chartPanWithCtrl", Logged("Chart", "pan Down")); },
                () => { Key(Keys.F); Say("enumBoxAfterF", _units.SelectedValue); Key(Keys.NumPad5); Say("enumBoxAfter5", _units.SelectedValue); },
                // F4 and F6 tell every pane; F6 saves the mark.
                () => { Key(Keys.F4); Key(Keys.F6); Say("showBoat", Logged("Chart", "show boat") + "," + Logged("Radar", "show boat")); Say("eventMarks", Logged("Chart", "event mark") + "," + Logged("Radar", "event mark")); },
                // On the Standard product a long F4 only cancels the short press.
                () => Down(Keys.F4),
                Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait,
                () => { Up(Keys.F4); Say("showBoatAfterLongF4", Logged("Chart", "show boat")); Say("holdTimerAfterLongF4", Get<Timer>(NavSuiteStartup.Instance.NavsuiteMessageFilter, "_keyTimer").Enabled); },
                () => Say("marksFile", File.ReadAllText(Path.Combine(DataDirectoryHelper.CurrentSchemaCurrentPath(DataType.Routes), "Marks.txt")).Replace("\n", " ").Replace("\r", "")),
                () => Panes.SetActivePane(Panes._panes[1]),
                // Mouse: with the radar active, a click on the inactive chart pane only activates it.
                () => { Click(frmMain.Instance.PaneContentManager._panes[0]); Say("firstClickSwallowed", Said["clickSwallowed"]); Say("activeAfterClick", ActiveName()); },
                () => { Click(frmMain.Instance.PaneContentManager._panes[0]); Say("secondClickSwallowed", Said["clickSwallowed"]); },
                // Right click: arrow cursor first, then cross.
                () => { Ctrl(Keys.M); RightClick(frmMain.Instance.PaneContentManager._panes[0]); Say("cursorAfterRightClick", CursorManager.Instance.CursorType); Say("dialogAfterRightClick", DialogTitle()); },
                () => { RightClick(frmMain.Instance.PaneContentManager._panes[0]); Say("dialogAfterSecondRightClick", DialogTitle()); },
                // Cursor hiding: hidden after a second, shown on a move.
                () => Say("cursorShowing", CursorManager.Instance.IsCursorShowing),
                Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait, Wait,
                () => Say("cursorShowingAfterASecond", CursorManager.Instance.IsCursorShowing),
                () => { Send(frmMain.Instance, WM_MOUSEMOVE, IntPtr.Zero); Say("cursorShowingAfterMove", CursorManager.Instance.IsCursorShowing); },
                // Input disabled: keys and clicks are swallowed and do nothing.
                () =>
                {
                    NavSuiteStartup.Instance.InputDisabled = true;
                    Say("disabledKeySwallowed", Down(Keys.F4));
                    Say("disabledClickSwallowed", Send(Panes._panes[1], WM_LBUTTONDOWN, IntPtr.Zero));
                    Say("activeWhileDisabled", ActiveName());
                    NavSuiteStartup.Instance.InputDisabled = false;
                },
                // F5: the chart in full pane, the vessel position published, then the MOB on every pane.
                () => { Key(Keys.F5); Say("layoutAfterMob", Get<DisplayType>(frmMain.Instance.PaneContentManager, "_currentLayout")); Say("activeAfterMob", ActiveName()); Say("mobs", Logged("Chart", "MOB")); },
                // F2: the display dialog, whose focus the keypad's arrows and the wheel move as the arrows do.
                () => Key(Keys.F2),
                () => { Say("focusOnDialog", FocusName()); Key(Keys.Down); Say("focusAfterDown", FocusName()); Key(Keys.NumPad2); Say("focusAfterKeypad2", FocusName()); Key(Keys.NumPad8); Say("focusAfterKeypad8", FocusName()); Wheel(120); Say("focusAfterWheelUp", FocusName()); Wheel(-120); Say("focusAfterWheelDown", FocusName()); Key(Keys.Escape); },
                () => Say("activeAfterDialog", ActiveName()),
                // F7: the alarm log; Ctrl shortcuts.
                () => { Up(Keys.F7); Say("alarmLogShown", OpenForm("AlarmLogForm") != null && OpenForm("AlarmLogForm").Visible); },
                () => { Up(Keys.F7); Ctrl(Keys.F); },
                () => { Say("masterStatusDialog", OpenForm("MasterStatusDialog") != null); CloseForm("MasterStatusDialog"); },
                () => Ctrl(Keys.T),
                () => Say("ctrlTBox", CloseMessageBox()),
                () => Ctrl(Keys.G),
                () => Say("ctrlGBox", CloseMessageBox()),
                () => Ctrl(Keys.A),
                () => Say("ctrlABox", CloseMessageBox()),
                () => { Ctrl(Keys.C); Ctrl(Keys.Q); },
                () => { Keep(AppRestarter.Instance, "RestartApplicationRequested", "HandleRestartApplication"); Ctrl(Keys.R); Say("restartRequests", _keyListener.Restarts); },
                () => { frmMain.Instance.FormClosed += (s, e) => Say("mainWindowClosed", true); Ctrl(Keys.Z); },
                () => _keysDone = true
            });
        }

        /// <summary>
        /// Lornevia with +WR and backlight debugging: timed keys, the backlight form, the quick
        /// restart form and their place before the pane for tick and cross; power last. (Ctrl+D
        /// first, for a test with an invalid channel dump filter.)
        /// </summary>
        private static bool Scenario_keys_lornevia()
        {
            List<Action> steps = new List<Action>
            {
                () => { Say("modeAtStart", SharedModuleManager.UIModeHandler.Mode); Ctrl(Keys.D); },
                // A short F9 toggles the menu mode; a long F9 the pane's.
                () => { Key(Keys.F9); Say("modeAfterShortF9", SharedModuleManager.UIModeHandler.Mode); },
                () => Down(Keys.F9)
            };
            steps.AddRange(Hold());
            steps.AddRange(new List<Action>
            {
                () => { Up(Keys.F9); Say("modeAfterLongF9", SharedModuleManager.UIModeHandler.Mode); },
                // Short F4 and F6: the chart's Go To and WRT panels.
                () => { Key(Keys.F4); Say("panelAfterF4", MenuPanel()); },
                () => { Key(Keys.F6); Say("panelAfterF6", MenuPanel()); Say("modeAfterF6", SharedModuleManager.UIModeHandler.Mode); },
                // Long F2: the cross-hair cursor.
                () => Down(Keys.F2)
            });
            steps.AddRange(Hold());
            steps.AddRange(new List<Action>
            {
                () => { Up(Keys.F2); Say("cursorAfterLongF2", CursorManager.Instance.CursorType); },
                // Short power: the backlight form; + and - change it, power again cycles, tick saves.
                () => { Say("brightnessAtStart", BacklightForm.Brightness); Key(Keys.Multiply); },
                () => { Say("backlightOpen", OpenForm("BacklightForm") != null); Key(Keys.Subtract); Key(Keys.Subtract); Key(Keys.Add); Say("brightnessAfterZoomKeys", BacklightForm.Brightness); },
                () => { Key(Keys.Multiply); Say("brightnessAfterCycle", BacklightForm.Brightness); },
                () => Key(Keys.Enter),
                () => { Say("backlightOpenAfterTick", OpenForm("BacklightForm") != null); Say("brightnessAfterTick", BacklightForm.Brightness); },
                // Again, and a long F3 over it: cross closes the quick restart first, then cancels
                // the backlight.
                () => Key(Keys.Multiply),
                () => { Key(Keys.Subtract); Down(Keys.F3); }
            });
            steps.AddRange(Hold());
            steps.AddRange(new List<Action>
            {
                () => { Up(Keys.F3); Say("quickRestartOpen", OpenForm("QuickRestartForm") != null); },
                () => { Key(Keys.Escape); Say("quickRestartAfterCross", OpenForm("QuickRestartForm") != null); Say("backlightAfterFirstCross", OpenForm("BacklightForm") != null); },
                () => Key(Keys.Escape),
                () => { Say("backlightAfterSecondCross", OpenForm("BacklightForm") != null); Say("brightnessAfterCancel", BacklightForm.Brightness); },
                // Quick restart: tick restarts.
                () => { Keep(AppRestarter.Instance, "RestartApplicationRequested", "HandleRestartApplication"); Down(Keys.F3); }
            });
            steps.AddRange(Hold());
            steps.AddRange(new List<Action>
            {
                () => { Up(Keys.F3); Key(Keys.Enter); Say("restartRequests", _keyListener.Restarts); },
                // A long power press powers down: the main window closes.
                () => { frmMain.Instance.FormClosed += (s, e) => { Say("mainWindowClosed", true); Say("exitCode", NavSuiteStartup.Instance.ExitCode); }; Down(Keys.Multiply); }
            });
            steps.AddRange(Hold());
            steps.Add(() => _keysDone = true);
            return RunKeySteps(() => steps);
        }

        /// <summary>
        /// Nav50: F8 shows the volume slider; tick accepts and keeps the value, cross cancels and
        /// restores it.
        /// </summary>
        private static bool Scenario_keys_nav50()
        {
            return RunKeySteps(() => new List<Action>
            {
                () => { Say("volumeAtStart", SystemAudio.VolumePercent); Up(Keys.F8); },
                () =>
                {
                    NavSlider slider = VolumeSlider();
                    Say("sliderShown", slider != null);
                    Say("sliderTitle", slider.Title);
                    SliderKeys(slider, Keys.PageUp, Keys.PageUp, Keys.Right);
                    Say("volumeWhileSliding", SystemAudio.VolumePercent);
                    Key(Keys.Enter);
                    Say("volumeAfterAccept", SystemAudio.VolumePercent);
                    Say("sliderAfterAccept", VolumeSlider() != null);
                },
                () => Up(Keys.F8),
                () =>
                {
                    NavSlider slider = VolumeSlider();
                    SliderKeys(slider, Keys.PageDown);
                    Say("volumeWhileSlidingAgain", SystemAudio.VolumePercent);
                    Key(Keys.Escape);
                    Say("volumeAfterCancel", SystemAudio.VolumePercent);
                    Say("sliderAfterCancel", VolumeSlider() != null);
                },
                () => _keysDone = true
            });
        }

        /// <summary>
        /// Keypads appearing or changing while startup waits for one (through the OP30
        /// stand-in's own calls): the claim rule, identification once none is dirty, and the
        /// data source auto-selection progress form.
        /// </summary>
        private static bool Scenario_keys_keypads()
        {
            OP30Manager bus = SimnetKeypadManager.Instance.KeypadManager;
            OP30Device others = new OP30Device(4242);
            OP30Device unclaimed = new OP30Device(4343);
            int claims = 0;
            return RunKeySteps(() => new List<Action>
            {
                () =>
                {
                    frmMain.Instance.KeypadClaimedDuringStartupEvent -= Handler<frmMain.KeypadClaimedDuringStartupDelegate>("frmMain_KeypadClaimedOnStartup");
                    frmMain.Instance.KeypadClaimedDuringStartupEvent += (sender, keypad) => Say("claimEvent" + ++claims, keypad.Nmea2000UniqueId);
                    StartUpEvents.Instance.WaitingForKeypad = true;
                    others.SetSetting("MasterId", 77u);
                    bus.AddOP30(others);
                },
                () => { Say("othersMasterId", others.GetSetting("MasterId")); bus.AddOP30(unclaimed); },
                () =>
                {
                    Say("unclaimedMasterId", unclaimed.GetSetting("MasterId"));
                    Say("unclaimedGroupId", unclaimed.GetSetting("GroupId"));
                    others.SetSetting("MasterId", 1001u);
                    others.SetSetting("GroupId", 3u);
                    bus.ChangeOP30(others);
                },
                () =>
                {
                    Say("oursGroupId", others.GetSetting("GroupId"));
                    Say("claimsWhileWaiting", claims);
                    StartUpEvents.Instance.WaitingForKeypad = false;
                    unclaimed.SetSetting("MasterId", 0u);
                    bus.ChangeOP30(unclaimed);
                },
                () =>
                {
                    Say("claimsAfterStartup", claims);
                    Say("unclaimedMasterIdAfterStartup", unclaimed.GetSetting("MasterId"));
                    // Identification waits while a claimed keypad is dirty.
                    unclaimed.IsDirty = true;
                    Set(_startup, "_claimedKeypads", new List<IOP30Device> { others, unclaimed });
                    new System.Threading.Thread(() => Call("IdentifyKeypads")).Start();
                },
                Wait, Wait,
                () => { Say("identifiedWhileDirty", unclaimed.Identified); unclaimed.IsDirty = false; },
                Wait, Wait,
                () => Say("identifiedOnceClean", others.Identified + "," + unclaimed.Identified),
                // Data source auto-selection, later at the bus's pace: the progress form shows,
                // fills and hides; with none on the bus, then with one.
                () =>
                {
                    SimnetKeypadManager.Instance.DatasourcesAutoSelectionProgress += (sender, e) =>
                    {
                        ProgressBarForm form = Get<ProgressBarForm>(frmMain.Instance, "_dataSourceSelectionProgressForm");
                        Say("progressForm", form.Visible + "," + form.lblTitle.Text + "," + form.progressBar.Visible + "," + form.progressBar.Value);
                    };
                    SimnetKeypadManager.Instance.DatasourcesAutoSourceSelectionCompleted += (sender, e) =>
                    {
                        Say("progressFormAfterCompleted", Get<ProgressBarForm>(frmMain.Instance, "_dataSourceSelectionProgressForm").Visible);
                        Say("noDataSources" + SimNetDataSources.OnBus.Count, SimnetKeypadManager.Instance.NoDataSources);
                        _keysDone = SimNetDataSources.OnBus.Count > 0;
                        if (!_keysDone)
                        {
                            SimNetDataSources.OnBus.Add(2001);
                            SimnetKeypadManager.Instance.SetGlobalResetDataSourceSelection();
                        }
                    };
                    SimnetKeypadManager.Instance.SetGlobalResetDataSourceSelection();
                    Say("progressFormInCall", Get<ProgressBarForm>(frmMain.Instance, "_dataSourceSelectionProgressForm") != null);
                }
            });
        }

        #endregion

        #region Steps

        private static NavSlider VolumeSlider()
        {
            SoftKeyMenu side = frmMain.Instance.SideMenu;
            return side.HasSubpanel ? Get<NavSlider>(side, "_subpanel") : null;
        }

        /// <summary>
        /// Keys on the focused slider, as the form gives them to it.
        /// </summary>
        private static void SliderKeys(NavSlider slider, params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                typeof(NavSlider).GetMethod("OnKeyDown", Members).Invoke(slider, new object[] { new KeyEventArgs(key) });
            }
        }

        /// <summary>
        /// A key held: 1.8 s of ticks.
        /// </summary>
        private static IEnumerable<Action> Hold()
        {
            for (int tick = 0; tick < 18; tick++)
            {
                yield return Wait;
            }
        }

        private static string MenuPanel()
        {
            SoftKeyMenu menu = frmMain.Instance.PaneContentManager.ActivePane.ApplicationMenu;
            return menu.CurrentPanel == null ? "none" : menu.CurrentPanel.Name;
        }

        private static bool RunKeySteps(Func<List<Action>> steps)
        {
            if (_keySteps == null)
            {
                _keySteps = steps();
                _keyListener = new KeyListener();
                EventMediatorFacade.Subscribe(_keyListener);
            }
            if (_keyStep < _keySteps.Count)
            {
                Action step = _keySteps[_keyStep++];
                frmMain.Instance.BeginInvoke(new MethodInvoker(() =>
                {
                    try
                    {
                        step();
                    }
                    catch (Exception exception)
                    {
                        Exception inner = exception.InnerException ?? exception;
                        Say("stepError" + _keyStep, inner.GetType().Name + ": " + inner.Message.Replace('\n', ' '));
                        Console.Error.WriteLine(inner);
                    }
                }));
            }
            return _keysDone;
        }

        private static void Wait()
        {
        }

        /// <summary>
        /// The Chart and Radar page, the vessel at a position, and on the chart pane an enum box
        /// (no pane of the program has one) as its focusable control.
        /// </summary>
        private static void ChartAndRadar()
        {
            Panes.ChangeCurrentPage("Sim01", true, true, true);
            PaneBaseControl chart = Panes._panes[0];
            _units = new NavEnumBox("Metres", "Feet", "Fathoms", "5 m") { Name = "Units" };
            chart.Controls.Add(_units);
            chart.GetFocusManager().SetFocusableControls(true, _units);
            SharedModuleManager.VoyageHandler.Position = "50.80N 1.10W";
        }

        /// <summary>
        /// How many lines of the program's log tell of the request to the pane.
        /// </summary>
        private static int Logged(string pane, string request)
        {
            using (StreamReader log = new StreamReader(new FileStream("Navsuite.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return log.ReadToEnd().Split('\n').Count(line => line.TrimEnd().EndsWith("Stand-in: " + pane + " pane: " + request));
            }
        }

        /// <summary>
        /// Takes a program handler off an event (as the test's stand-in for it) and counts instead.
        /// </summary>
        private static void Keep(object source, string eventName, string handlerName)
        {
            EventInfo info = source.GetType().GetEvent(eventName);
            info.RemoveEventHandler(source, Delegate.CreateDelegate(info.EventHandlerType, _startup,
                typeof(NavSuiteStartup).GetMethod(handlerName, Members)));
            info.AddEventHandler(source, new EventHandler((s, e) => _keyListener.Restarts++));
        }

        #endregion

        #region Input as Windows gives it

        /// <summary>
        /// The wheel as a 64-bit Windows process gets it: the delta in the high word of an
        /// unsigned wParam.
        /// </summary>
        private static void Wheel(int delta)
        {
            Send(frmMain.Instance, WM_MOUSEWHEEL, new IntPtr((uint)(delta << 16)));
        }

        private static void Click(Control target)
        {
            bool down = Send(target, WM_LBUTTONDOWN, IntPtr.Zero);
            bool up = Send(target, WM_LBUTTONUP, IntPtr.Zero);
            Say("clickSwallowed", down + "/" + up);
        }

        private static void RightClick(Control target)
        {
            Send(target, WM_RBUTTONUP, IntPtr.Zero);
        }

        #endregion

        #region What the user sees

        private static string DialogTitle()
        {
            PaneDialog dialog = frmMain.Instance.PaneContentManager.ActivePane.TopDialog;
            return dialog == null ? "none" : dialog.Text;
        }

        private static string ActiveName()
        {
            return frmMain.Instance.PaneContentManager.ActivePane.GetType().Name;
        }

        private static string FocusName()
        {
            Control focus = frmMain.Instance.PaneContentManager.ActivePane.GetFocusManager().GetFocus() as Control;
            return focus == null ? "none" : focus.Name;
        }

        private static Form OpenForm(string name)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.Name == name || form.GetType().Name == name)
                {
                    return form;
                }
            }
            return null;
        }

        private static void CloseForm(string name)
        {
            Form form = OpenForm(name);
            if (form != null)
            {
                form.Close();
            }
        }

        /// <summary>
        /// Reads and closes the open message box; "none" when there is none.
        /// </summary>
        private static string CloseMessageBox()
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.GetType().Name == "MessageBoxForm")
                {
                    string text = (string)form.GetType().GetField("msgbox_text", Members).GetValue(form);
                    form.Close();
                    return text.Split('\n')[0] + (text.Contains("\n") ? "|" + text.Split('\n')[1] : string.Empty);
                }
            }
            return "none";
        }

        #endregion

        private class KeyListener
        {
            public int Restarts;

            [EventHandler(typeof(LocalPrepareMOBEventArgs))]
            private void OnPrepareMob(LocalPrepareMOBEventArgs args)
            {
                Say("mobPosition", args.Values[0]);
            }
        }
    }
}
