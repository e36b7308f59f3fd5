using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Dialog;
using Torrimex.Navsuite.Applications.Dialog.SetUp;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.SharedUI;
using Torrimex.Navsuite.UI;

namespace Torrimex.Navsuite.Harness
{
    /// <summary>
    /// Scenarios of the pages, dialogs and panes of the main window: a user presses the top
    /// menu's keys and the dialogs' buttons, one step a tick, and the scenario prints what the
    /// main window then shows.
    /// </summary>
    internal static partial class Harness
    {
        #region Steps

        private static int _pagesStep;
        private static DateTime _pagesWaitUntil;

        /// <summary>
        /// Runs the step of this tick; true once every step has run.
        /// </summary>
        private static bool RunSteps(params Func<bool>[] steps)
        {
            if (_pagesStep < steps.Length && DateTime.Now >= _pagesWaitUntil && steps[_pagesStep]())
            {
                _pagesStep++;
            }
            return _pagesStep >= steps.Length;
        }

        /// <summary>
        /// A step that does the action and is done.
        /// </summary>
        private static Func<bool> Do(Action action)
        {
            return () =>
            {
                action();
                return true;
            };
        }

        /// <summary>
        /// A step that lets the program run for a while (timers, closing forms) before the next.
        /// </summary>
        private static Func<bool> PauseFor(int milliseconds)
        {
            return Do(() => _pagesWaitUntil = DateTime.Now.AddMilliseconds(milliseconds));
        }

        #endregion

        #region What the user does

        /// <summary>
        /// Keys pressed and released on the main window, through the program's message filter.
        /// </summary>
        private static void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Key(key);
            }
        }

        /// <summary>
        /// The button of that name on the main window (top menu, side menu, dialog), a shown one
        /// first.
        /// </summary>
        private static MultiButton Button(string name)
        {
            return Descendants(frmMain.Instance).OfType<MultiButton>().Where(b => b.Name == name).OrderBy(b => !b.Visible).First();
        }

        private static void Click(string name)
        {
            Button(name).ActivateButton();
        }

        /// <summary>
        /// Shows a page through the page selector, as a user would: Display twice, then its button.
        /// </summary>
        private static void ShowPage(string pageId)
        {
            Press(Keys.F2, Keys.F2);
            Click("btn" + pageId);
        }

        private static IEnumerable<Control> Descendants(Control root)
        {
            foreach (Control control in root.Controls)
            {
                yield return control;
                foreach (Control inner in Descendants(control))
                {
                    yield return inner;
                }
            }
        }

        #endregion

        #region What the main window shows

        private static string DialogName
        {
            get
            {
                PaneBaseControl dialog = Get<PaneBaseControl>(Panes, "_dialogPane");
                return dialog == null ? "none" : dialog.GetType().Name;
            }
        }

        private static string ActivePaneName
        {
            get { return Panes.ActivePane.GetType().Name + "@" + Panes.ActivePane.PanePosition; }
        }

        private static string Rect(Control control)
        {
            return control.Width + "x" + control.Height + "@" + control.Left + "," + control.Top;
        }

        /// <summary>
        /// Page, layout, title, then each pane as "Application/Subtype=WxH@X,Y" in pane order.
        /// </summary>
        private static string PageShown
        {
            get
            {
                IEnumerable<string> panes = Panes._panes.Where(p => p != null).Select(p => p.ApplicationType + (p.PaneSubType == "" ? "" : "/" + p.PaneSubType) + "=" + Rect(p));
                return Get<string>(Panes, "_currentPageID") + "|" + Get<object>(Panes, "_currentLayout") + "|" + Get<string>(Panes, "_currentPageTitle") + "|" + string.Join(";", panes);
            }
        }

        /// <summary>
        /// The pane area: the main window's display area under the top menu.
        /// </summary>
        private static string DisplayArea
        {
            get { return frmMain.Instance.DisplayArea.Width + "x" + frmMain.Instance.DisplayArea.Height + "@0," + frmMain.Instance.TopMenuHeight; }
        }

        /// <summary>
        /// The panes the Control key activates, one press each.
        /// </summary>
        private static string ControlOrder(int presses)
        {
            List<int> order = new List<int>();
            for (int i = 0; i < presses; i++)
            {
                Press(Keys.F3);
                order.Add(Panes.ActivePane.PanePosition);
            }
            return string.Join(",", order);
        }

        private static string MaxMinShown
        {
            get
            {
                PaneBaseControl maxed = Panes._panes.FirstOrDefault(p => p != null && p.PaneIsMaximized);
                MultiButton button = Button("_btnMaxMin");
                return (maxed == null ? "none" : maxed.PanePosition + "=" + Rect(maxed)) + "|" + button.Text + "|" + button.Visible;
            }
        }

        #endregion

        #region Scenarios

        /// <summary>
        /// Display button cycle, page selector pages (layout, panes, title), Return and Select,
        /// Control's next-pane order on each layout, and max/min.
        /// </summary>
        private static bool Scenario_pages_display()
        {
            return RunSteps(
                Do(() =>
                {
                    // The sticky menu is read from the local setup when first needed after the
                    // start: here as the last run saved it, off (a new unit starts with it on).
                    Say("stickyUnread", Get<bool?>(Panes, "_stickyMenu") == null);
                    LocalSetupProperties.Instance.StickyMenu = false;
                    Say("stickyRead", Panes.StickyMenu);
                    Say("displayArea", DisplayArea);
                    Say("controlOnFactory", Button("btnControl").State);
                    Say("controlOrderFactory", ControlOrder(2));
                    Press(Keys.F2);
                    Say("display1", DialogName + "|" + string.Join(",", frmMain.Instance.SideMenu.Buttons.Select(b => b.Name)));
                    Press(Keys.F2);
                    Say("display2", DialogName + "|" + Button("btnSaveCurrentPage").State);
                    Press(Keys.F2);
                    Say("display3", DialogName + "|" + ActivePaneName);
                }),
                Do(() =>
                {
                    foreach (string page in new[] { "Sim01", "Sim04", "Sim07", "Sim10", "NS01" })
                    {
                        ShowPage(page);
                        Say("page" + page, PageShown);
                        Say("control" + page, Button("btnControl").State + "|" + ControlOrder(Panes._panes.Count(p => p != null) + 1));
                    }
                    // The application selector covers NS01's bar, here shown as a dialog. Back to
                    // the Factory page, keeping the bar, with an application.
                    Panes.InstrumentsBarDialog = true;
                    Press(Keys.F2);
                    PaneBaseControl selector = Get<PaneBaseControl>(Panes, "_dialogPane");
                    Say("selectorOverBar", selector.Width + "x" + selector.Height + "@" + selector.Left + "," + selector.Top);
                    Panes.InstrumentsBarDialog = false;
                    Click("btnRadar");
                    Say("controlFactoryBar", ControlOrder(2));
                }),
                Do(() =>
                {
                    ShowPage("Sim07");
                    Click("_btnMaxMin");
                    Say("max1", MaxMinShown);
                    Press(Keys.F3);
                    Say("max2", MaxMinShown);
                    Click("_btnMaxMin");
                    Say("max3", MaxMinShown);
                }),
                Do(() =>
                {
                    Press(Keys.F2, Keys.F2);
                    Say("saveSim07", Button("btnSaveCurrentPage").State);
                    Click("btnReturn");
                    Say("return", DialogName + "|" + Get<string>(Panes, "_currentPageID"));
                    Panes.HandlePageSelectorButton(new[] { "Page", "Select" });
                    Say("select1", DialogName);
                    Panes.HandlePageSelectorButton(new[] { "Page", "Select" });
                    Say("select2", DialogName + "|" + ActivePaneName);
                }));
        }


        /// <summary>
        /// Application selector: Cancel restores the view, CurrentPane and FullPane changes, the
        /// instruments bar, the menu, palettes, sticky menu, and the setup dialog's entries (Quit
        /// last: it closes the main window).
        /// </summary>
        private static bool Scenario_pages_selector()
        {
            return RunSteps(
                Do(() =>
                {
                    ShowPage("Sim04");
                    Press(Keys.F3, Keys.F3);
                    Press(Keys.F2);
                    Say("cancelOpen", DialogName + "|" + Get<object>(Panes, "_currentLayout"));
                    Click("btnCancel");
                    Say("cancel", DialogName + "|" + Get<object>(Panes, "_currentLayout") + "|" + ActivePaneName);
                    Press(Keys.F2);
                    Click("btnCurrentPane");
                    Click("btnSounder");
                    Say("currentPane", PageShown + "|" + ActivePaneName);
                }),
                Do(() =>
                {
                    Press(Keys.F2);
                    Say("barLabel1", Button("btnInstrumentsBar").Text);
                    Click("btnInstrumentsBar");
                    Say("barShown", DialogName + "|" + PageShown);
                    Press(Keys.F2);
                    Say("barLabel2", Button("btnInstrumentsBar").Text);
                    Click("btnInstrumentsBar");
                    Say("barLabel3", Button("btnInstrumentsBar").Text);
                    Click("btnCancel");
                    Say("barHidden", DialogName + "|" + PageShown);
                }),
                Do(() =>
                {
                    ShowPage("NS01");
                    Press(Keys.F2);
                    Click("btnRadar");
                    Say("fullPane", PageShown);
                    Press(Keys.F2);
                    Click("btnHideMenu");
                    Say("menuHidden", frmMain.Instance.MenuPanel.Visible + "|" + DisplayArea + "|" + frmMain.Instance.ClientSize.Width + "|" + PageShown);
                    Press(Keys.F2);
                    Say("menuShown", frmMain.Instance.MenuPanel.Visible + "|" + DisplayArea);
                    Click("btnCancel");
                }),
                Do(() =>
                {
                    foreach (string step in new[] { "palette1", "palette2" })
                    {
                        Press(Keys.F2);
                        Click("btnPalette");
                        Theme theme = ThemeController.Instance.CurrentTheme;
                        Say(step, theme.Name + "|" + Palette.Current + "|" + (Panes.ActivePane.BackColor == theme.GetColor("PaneBackColor"))
                            + "|" + (frmMain.Instance.CurrentTheme == theme) + "|" + File.ReadAllText(Path.Combine(DataDirectoryHelper.GUIUserSettingsPath, "GUIUserSettings.txt")).Trim());
                    }
                    foreach (string step in new[] { "sticky1", "sticky2" })
                    {
                        Press(Keys.F2);
                        Click("btnControlPanel");
                        Say(step, Panes.StickyMenu + "|" + File.ReadAllText(Path.Combine(AppSettingsHelper.NSDataDirectory, "LocalSetup", "Current", "LocalSetup.txt")).Trim());
                    }
                }),
                Do(() =>
                {
                    Press(Keys.F2);
                    Click("btnSetup");
                    Say("setup", DialogName + "|" + string.Join(",", ((ButtonMatrixPaneForm)Panes.ActivePane).MatrixButtons.Select(b => b.Text)));
                    Click("btnCancel");
                    Say("setupCancel", DialogName + "|" + ActivePaneName);
                    Press(Keys.F2);
                    Click("btnSetup");
                    Click("btnMinimise");
                    // The state asked of the window (Mono's own record: with no window manager
                    // under Xvfb, X cannot iconify it).
                    Say("minimise", typeof(Form).GetField("window_state", Members).GetValue(frmMain.Instance));
                    Click("btnCancel");
                    frmMain.Instance.WindowState = FormWindowState.Normal;
                    Press(Keys.F2);
                    Click("btnSetup");
                    Click("btnQuit");
                }));
        }

        private static QuickAccessForm QuickAccess
        {
            get { return Get<QuickAccessForm>(frmMain.Instance, "_quickAccessForm"); }
        }

        /// <summary>
        /// The quick-access form on show: its title, its page buttons and the selected one.
        /// </summary>
        private static string QuickAccessShown
        {
            get
            {
                QuickAccessForm form = QuickAccess;
                IEnumerable<string> buttons = Get<System.Collections.ArrayList>(form, "_buttonsList").Cast<MultiButton>().Select(b => b.Name + "=" + b.Text);
                return Get<Label>(form, "_lblTitle").Text + "|" + string.Join(",", buttons) + "|" + form.CurrentSelection;
            }
        }

        /// <summary>
        /// Quick keys F10/F11/F12: a sequence of keys, then Enter (or Esc, or the timeout), and
        /// the page shown after it.
        /// </summary>
        private static bool Scenario_pages_quick()
        {
            List<Func<bool>> steps = new List<Func<bool>>();
            string[][] sequences =
            {
                new[] { "F10", "Return" },
                new[] { "F10", "F10", "Return" },
                new[] { "F10", "F10", "Return" },
                new[] { "F10", "F10", "Return" },
                new[] { "F11", "Down", "Down", "Return" },
                new[] { "F12", "Up", "Return" },
                new[] { "F10", "F11", "Return" },
                new[] { "F12", "Escape" },
                new[] { "F12", "F12" }
            };
            for (int i = 0; i < sequences.Length; i++)
            {
                string[] sequence = sequences[i];
                string name = "quick" + i;
                steps.Add(Do(() =>
                {
                    foreach (string key in sequence)
                    {
                        if (key == "Return" || key == "Escape")
                        {
                            Say(name + "Form", QuickAccessShown);
                        }
                        Press((Keys)Enum.Parse(typeof(Keys), key));
                    }
                }));
                steps.Add(PauseFor(sequence[sequence.Length - 1].StartsWith("F") ? 3500 : 300));
                steps.Add(Do(() => Say(name, Get<string>(Panes, "_currentPageID") + "|" + (QuickAccess == null))));
            }
            return RunSteps(steps.ToArray());
        }

        /// <summary>
        /// After a start with PreLoadApplicationList: the applications made, the panes each keeps.
        /// </summary>
        private static bool Scenario_pages_preload()
        {
            Dictionary<string, ApplicationBase> applications = Get<Dictionary<string, ApplicationBase>>(ApplicationManager.Instance, "myApplications");
            Say("applications", string.Join(",", applications.Keys.OrderBy(k => k)));
            Say("keptPanes", string.Join(",", applications.OrderBy(a => a.Key).Select(a => a.Key + "=" + string.Join("+",
                ((List<PaneBaseControl>)typeof(ApplicationBase).GetField("_freePanes", Members).GetValue(a.Value)).Select(p => p.GetType().Name)))));
            return true;
        }
        #endregion
    }
}
