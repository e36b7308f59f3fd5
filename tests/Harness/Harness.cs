using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Dialog.SetUp;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.DatabaseServer;
using Torrimex.Navsuite.DeviceManagement;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.UI;
using Torrimex.Toolkit.LanguageTranslation;
using Welmelio.OP30;

namespace Torrimex.Navsuite.Harness
{
    /// <summary>
    /// Runs the steps of NavSuiteStartup.PerformStartup around the security-key check, in its
    /// order and through its own methods; the check itself stays in force and is not run. A
    /// scenario then acts as a user would and prints what it sees as "name=value" lines.
    /// </summary>
    internal static partial class Harness
    {
        private static NavSuiteStartup _startup;
        private static SplashScreen _splash;
        private static readonly List<AppManagementEvent> _published = new List<AppManagementEvent>();

        [STAThread]
        private static int Main(string[] args)
        {
            string scenario = args[0];
            _startup = NavSuiteStartup.Instance;
            _startup.DatabaseUpdated = scenario == "alt_2";
            EventMediatorFacade.Subscribe(new Listener());

            System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer { Interval = 100 };
            DateTime deadline = scenario == "try" ? DateTime.MaxValue : DateTime.Now.AddSeconds(150);
            watch.Tick += (sender, e) =>
            {
                if (Step(scenario) || DateTime.Now > deadline)
                {
                    watch.Stop();
                    Report();
                    Environment.Exit(0);
                }
            };
            watch.Start();
            PerformStartup();
            Report();
            return 0;
        }

        /// <summary>
        /// True once startup is complete and the main window has replaced the splash.
        /// </summary>
        private static bool MainWindowUp
        {
            get { return StartUpEvents.Instance.StartupComplete && frmMain.Instance.Visible && !_splash.Visible; }
        }

        /// <summary>
        /// One look at the screen: acts as the scenario's user and tells when it is done. A
        /// scenario of another file is a method "bool Scenario_name()" of this class, called
        /// once the main window is up.
        /// </summary>
        private static bool Step(string scenario)
        {
            MethodInfo other = typeof(Harness).GetMethod("Scenario_" + scenario, BindingFlags.Static | BindingFlags.NonPublic);
            if (other != null)
            {
                return MainWindowUp && (bool)other.Invoke(null, null);
            }
            switch (scenario)
            {
                case "terms":
                    if (Get<Button>(_splash, "btnAcceptConditionsOfUsage") != null && !Said.ContainsKey("terms"))
                    {
                        Say("terms", Get<RichTextBox>(_splash, "rtbTermsAndConditions").Text.Split('\n')[0]);
                        Say("acceptText", Get<Button>(_splash, "btnAcceptConditionsOfUsage").Text);
                        Said["termsShownAt"] = DateTime.Now;
                    }
                    else if (Said.ContainsKey("termsShownAt") && !Said.ContainsKey("accepted") && DateTime.Now > ((DateTime)Said["termsShownAt"]).AddSeconds(1))
                    {
                        // The user reads the terms, then presses Enter, and again: it accepts once.
                        Said["accepted"] = true;
                        PressKey(Keys.Enter);
                        PressKey(Keys.Enter);
                    }
                    break;
                case "pla_no_keypad":
                    if (_splash.IsOnKeypadRequiredScreen && !Said.ContainsKey("keypadRequired"))
                    {
                        Say("keypadRequired", Get<RichTextBox>(_splash, "_rtbKeypadRequired").Text);
                        PressKey(Keys.Space);
                    }
                    break;
                case "pla_keypad":
                    if (StartUpEvents.Instance.WaitingForKeypad && !Said.ContainsKey("keypadAdded"))
                    {
                        OP30Device keypad = new OP30Device(4242);
                        Say("keypadAdded", "4242");
                        SimnetKeypadManager.Instance.KeypadManager.AddOP30(keypad);
                        Said["keypad"] = keypad;
                    }
                    break;
                case "pla_sources":
                    RichTextBox needed = Get<RichTextBox>(_splash, "_rtbDataSourcesNeeded");
                    if (needed != null && needed.TextLength > 0 && !Said.ContainsKey("sourcesNeeded"))
                    {
                        Say("sourcesNeeded", needed.Text.Substring(0, 20));
                        Say("sourcesNeededLines", needed.GetLineFromCharIndex(needed.TextLength) + 1);
                        Say("selectButton", Get<Button>(_splash, "btnAcceptConditionsOfUsage").Text);
                        Func<ProgressBarForm> progress = () => Get<ProgressBarForm>(frmMain.Instance, "_dataSourceSelectionProgressForm");
                        SimnetKeypadManager.Instance.DatasourcesAutoSelectionProgress += (sender, e) => Say("progressForm", progress().Visible + "," + progress().lblTitle.Text);
                        SimnetKeypadManager.Instance.DatasourcesAutoSourceSelectionCompleted += (sender, e) =>
                        {
                            Say("selections", (Said.ContainsKey("selections") ? (int)Said["selections"] : 0) + 1);
                            Say("progressFormAfterCompleted", progress().Visible);
                        };
                        // The first press counts for the terms (off here), the second acts.
                        PressKey(Keys.Enter);
                        PressKey(Keys.Enter);
                    }
                    // With none on the bus the selection runs again: it is watched twice.
                    return MainWindowUp && Said.ContainsKey("selections") && (int)Said["selections"] >= (SimnetKeypadManager.Instance.NoDataSources ? 2 : 1);
            }
            return scenario != "try" && MainWindowUp;
        }

        private static readonly Dictionary<string, object> Said = new Dictionary<string, object>();

        /// <summary>
        /// Prints a "name=value" line for the test (and keeps the value).
        /// </summary>
        private static void Say(string name, object value)
        {
            Said[name] = value;
            Console.WriteLine(name + "=" + value);
        }

        /// <summary>
        /// A key pressed on the splash, through the program's message filter as Windows would.
        /// </summary>
        private static void PressKey(Keys key)
        {
            Message message = Message.Create(_splash.Handle, WM_KEYDOWN, new IntPtr((int)key), IntPtr.Zero);
            if (!_startup.NavsuiteMessageFilter.PreFilterMessage(ref message))
            {
                _splash.PreProcessMessage(ref message);
            }
        }

        #region Input as Windows gives it, through the program's message filter

        private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101;

        /// <summary>
        /// A message to the target, through the program's message filter; true when it was
        /// swallowed there.
        /// </summary>
        private static bool Send(Control target, int msg, IntPtr wParam)
        {
            Message message = Message.Create(target.Handle, msg, wParam, IntPtr.Zero);
            return NavSuiteStartup.Instance.NavsuiteMessageFilter.PreFilterMessage(ref message);
        }

        private static bool Down(Keys key)
        {
            return Send(frmMain.Instance, WM_KEYDOWN, new IntPtr((int)key));
        }

        private static bool Up(Keys key)
        {
            return Send(frmMain.Instance, WM_KEYUP, new IntPtr((int)key));
        }

        /// <summary>
        /// A key pressed and released on the main window.
        /// </summary>
        private static void Key(Keys key)
        {
            Down(key);
            Up(key);
        }

        /// <summary>
        /// Ctrl and a letter: the filter passes the letter on, and the form gets its key event
        /// with Ctrl held.
        /// </summary>
        private static void Ctrl(Keys key)
        {
            Down(Keys.ControlKey);
            if (!Down(key))
            {
                typeof(Control).GetMethod("OnKeyDown", Members).Invoke(frmMain.Instance, new object[] { new KeyEventArgs(Keys.Control | key) });
            }
            if (!frmMain.Instance.IsDisposed)
            {
                Up(key);
                Up(Keys.ControlKey);
            }
        }

        #endregion

        private static void Report()
        {
            frmMain main = frmMain.Instance;
            PaneContentManager panes = main.PaneContentManager;
            Say("startupComplete", StartUpEvents.Instance.StartupComplete);
            Say("mainWindowVisible", main.Visible);
            Say("splashVisible", _splash != null && _splash.Visible);
            Say("page", Get<string>(panes, "_currentPageID"));
            Say("activePane", panes.ActivePane == null ? "none" : panes.ActivePane.GetType().Name + "@" + panes.ActivePane.PanePosition);
            Say("isMaster", NodeConfigHelper.Instance.IsMaster);
            Say("masterNode", NodeConfigHelper.Instance.MasterNode);
            Say("readyToActAsMaster", NodeStatusRegister.Instance.ReadyToActAsMaster);
            Say("databaseUpdated", _startup.DatabaseUpdated);
            Say("noDataSources", SimnetKeypadManager.Instance.NoDataSources);
            Say("endChartDatabaseUpdates", _published.FindAll(e => e == AppManagementEvent.EndChartDatabaseUpdate).Count);
            OP30Device keypad = Said.ContainsKey("keypad") ? (OP30Device)Said["keypad"] : null;
            if (keypad != null)
            {
                Say("keypadClaimed", keypad.Claimed);
                Say("keypadMasterId", keypad.GetSetting("MasterId"));
                Say("keypadGroupId", keypad.GetSetting("GroupId"));
            }
        }

        private class Listener
        {
            [EventHandler(typeof(ApplicationManagementEventArgs))]
            private void OnApplicationManagement(AppManagementEvent managementEvent, params object[] values)
            {
                _published.Add(managementEvent);
            }
        }

        #region The steps of PerformStartup

        private static void PerformStartup()
        {
            Set(_startup, "_simnetKeypadManager", SimnetKeypadManager.Instance);
            Set(_startup, "_keypadManager", SimnetKeypadManager.Instance.KeypadManager);
            SimnetKeypadManager.Instance.DatasourcesAutoSourceSelectionCompleted += Handler<EventHandler>("OnDataSourceSelectionCompleted");
            // Here PerformStartup kills other instances and checks the security key.
            FileSystemHelper.CopyDirectory(DataDirectoryHelper.NodeConfigDefaultPath, DataDirectoryHelper.NodeConfigPath, new string[] { "*.*" });
            FileSystemHelper.CopyDirectory(DataDirectoryHelper.TranslationsDefaultPath, DataDirectoryHelper.TranslationsPath, new string[] { "*.*" }, OverwriteScenarios.IfNewer);
            FileSystemHelper.CopyDirectory(DataDirectoryHelper.WeatherConfigDefaultPath, DataDirectoryHelper.WeatherConfigPath, new string[] { "*.*" }, OverwriteScenarios.IfNewer);
            Call("CreateDirectoriesAndShares");
            Call("PerformScreenCalibrationWorkAround");
            Call("EraseLargeCMapLogFiles");
            foreach (DataType dataType in DataMigratationHelper.MigratableDataTypes)
            {
                EnsureDataIsValid(dataType);
            }
            if (NodeConfigHelper.Instance.MasterNode.ToLower() == "localhost")
            {
                NodeConfigHelper.Instance.MasterNode = Environment.MachineName;
            }
            LT.Initialize(DataDirectoryHelper.TranslationsPath, LocalSetupProperties.Instance.SystemLanguage);

            _splash = new SplashScreen(Handler<ThreadStart>("StartMainApp"), ThemeController.Instance.CurrentTheme);
            Set(_startup, "_Splash", _splash);
            NavsuiteMessageFilter filter = new NavsuiteMessageFilter(frmMain.Instance, _splash);
            Set(_startup, "_NavsuiteMessageFilter", filter);
            Application.AddMessageFilter(filter);
            frmMain.Instance.KeypadClaimedDuringStartupEvent += Handler<frmMain.KeypadClaimedDuringStartupDelegate>("frmMain_KeypadClaimedOnStartup");
            _splash.ContinueWithoutOP30EventHandler += Handler<EventHandler>("splash_KeyPressOrMouseClick");
            _splash.ConditionsOfUseAccepted += Handler<EventHandler>("splash_ConditionsOfUseAccepted");
            _splash.DoDataSourceSelection += Handler<EventHandler>("_Splash_DoDataSourceSelection");
            AppRestarter.Instance.RestartApplicationRequested += Handler<EventHandler>("HandleRestartApplication");
            SingletonApplicationContext.RunApp(_splash);
        }

        /// <summary>
        /// The data-validity step of PerformStartup for one data type.
        /// </summary>
        private static void EnsureDataIsValid(DataType dataType)
        {
            int written = DatabaseVersion.GetDataSchemaVersion(dataType);
            int read = written;
            for (; read >= 1; read--)
            {
                if (DataRecovery.EnsureFilesAreValid(dataType, read))
                {
                    break;
                }
            }
            if (read == 0)
            {
                DataMigrationLogHelper.LogMessage("Restoring Factory Defaults for " + dataType);
                DataRecovery.RestoreFactoryDefaults(dataType);
            }
            else if (read != written)
            {
                DataMigrationLogHelper.LogMessage("Performing schema migration for " + dataType);
                DataRecovery.PerformMigration(dataType,
                    new DirectoryInfo(DataDirectoryHelper.CurrentSchemaCurrentPath(dataType)),
                    new DirectoryInfo(Path.Combine(DataDirectoryHelper.CurrentPath(dataType), read.ToString())),
                    read, written);
            }
        }

        #endregion

        #region Reflection on private members

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        private static T Handler<T>(string name) where T : class
        {
            return Delegate.CreateDelegate(typeof(T), _startup, typeof(NavSuiteStartup).GetMethod(name, Members)) as T;
        }

        private static void Call(string name)
        {
            typeof(NavSuiteStartup).GetMethod(name, Members).Invoke(_startup, null);
        }

        private static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Members).GetValue(target);
        }

        private static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, Members).SetValue(target, value);
        }

        #endregion
    }
}
