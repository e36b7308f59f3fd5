/*
 * Starts, runs and stops the navigation application on one machine through a single instance that
 * the static constructor creates. PerformStartup prepares the machine: screen modes, shares,
 * default files, data schema migration and translations. It then runs the message loop with the
 * splash screen, which is handed StartMainApp, and that work is marshalled to the GUI thread to
 * bring up remoting, the shared handlers and the off-screen main form. Keypad detection and
 * claiming, the terms-and-conditions screen and data-source selection lead, through
 * FinishStartingMainApp_Marshalled and DoDataSourceSelection, to the visible main form. While the
 * application runs, master-availability events switch this node between hosting the remoting
 * servers itself and using proxies to another master. PerformShutdown tears everything down under
 * the same type lock that startup uses, and ExitApp then restarts or exits depending on
 * _RestartApplicationRequested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Microsoft.Win32;
using Welmelio.SimNet;
using Welmelio.OP30;
using Welmelio.Pegasus;
using Torrimex.Navsuite.AlarmManagement;
using Torrimex.Navsuite.CMapHelper;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.DateTimeProvider;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Core.Commands;
using Torrimex.Navsuite.DataCacheServer;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.DatabaseServer;
using Torrimex.Navsuite.DatabaseServerCommands;
using Torrimex.Navsuite.DeviceHandlers;
using Torrimex.Navsuite.DeviceManagement;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.LogicalDiskHelpers;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.Nmea2000;
using Torrimex.Navsuite.ModelServer;
using Torrimex.Navsuite.RadarServer;
using Torrimex.Navsuite.RoutesTracks;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.SimNetInterface;
using Torrimex.Navsuite.UI;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Toolkit.NetworkTools;
using Torrimex.Toolkit.Security;
using Torrimex.Navsuite.ClientChannelHandling;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Navsuite.HardwareServiceInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Applications.Dialog.SetUp;

// ReSharper disable CheckNamespace
namespace Torrimex.Navsuite
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Coordinates startup, master switching and shutdown. The private constructor is called only
    /// from the static constructor, so all callers share the one object exposed through Instance.
    /// The attribute places a demand for the strong-name identity with the given public key on
    /// callers of this class.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.Demand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001006F1F6A263BACCEBA23AA9400DDE9354FE7779BF2CB7B79813971BCD9A66FB23692ACA9BC3786937DBF9FAC296E6C407C4EB3B71DFD8703A10311512639EF1A18B557EC1D8E2984EDA208E4C0D41B8D779552CB4795B0958EDECE2F0969A297CA6DCEA5D1A3DB09FB9CCB0D044BBDA1654CCFFDEBF8EF5A0E0DDB57885F4394C0")]
    public class NavSuiteStartup
    {
        #region Private vars
        /// <summary>
        /// Read by WaitForIPAddress, which waits until a local adapter reports the address held in
        /// this file. The file is deleted after the wait whether or not a match was found, so the
        /// wait happens once for each copy of the file.
        /// </summary>
        private const string IP_ADDRESS_FILE        = @"C:\WINDOWS\system32\NewIP.txt";
        /// <summary>
        /// Upper bound on polling passes in IdentifyKeypads. Each pass sleeps 10 ms, so keypads
        /// that stay dirty are waited on for at least about 500 × 10 ms = 5 seconds before
        /// identification is skipped.
        /// </summary>
        private const int DIRTY_THRESHOLD           = 500;
        private const string LAST_KEYPAD_CLAIMED    = "LastKeypadClaimed";
        /// <summary>
        /// Written to each newly claimed keypad as its "GroupId" setting, converted to the string
        /// "0", in ProvideUserInputDevice.
        /// </summary>
        private const byte SIMNET_GROUP_LOCAL       = 0;
        private const int WAIT_FOR_KEYPAD_LIMIT     = 120;     //Wait 120 timer ticks for a keypad to be detected
        private const int WAIT_FOR_SUBSEQUENT_KEYPAD_LIMIT = 20;    //Wait 20 timer ticks for further keypad detection
        /// <summary>
        /// Tick interval in milliseconds for _timerWaitForKeypads. With the two limits above,
        /// startup gives up after roughly 120 × 500 ms = 60 seconds if no keypad appears. Once any
        /// keypad is seen, it waits about 20 × 500 ms = 10 more seconds for further keypads.
        /// </summary>
        private const int WAIT_FOR_KEYPAD_TIMER_INTERVAL = 500;
        
        private static NavSuiteStartup  _Instance;
        /// <summary>
        /// Set only by PowerDown, from the PowerDown application setting, when the machine is not
        /// being switched off. Until then it keeps the PowerDown value.
        /// </summary>
        public NavsuiteExitCodes        ExitCode            = NavsuiteExitCodes.PowerDown;
        /// <summary>
        /// Public flag read and cleared by ChartHandler_InitializeSucceeded. On the master, a true
        /// value causes one EndChartDatabaseUpdate event to be published the next time the chart
        /// handler initialises successfully.
        /// </summary>
        public bool                     DatabaseUpdated     = false;
        public static TraceLogFilter    TraceLogFilter      = TraceLoggingFilters.TraceLogFilters.NavSuiteStartup;
        /// <summary>
        /// Created in PerformStartup and set back to null in its finally block. Methods that run
        /// late or on other paths, such as ShowTermsAndConditions_OnGUI and
        /// HideSplashIfMainFormShownAndVisible, check it for null first.
        /// </summary>
        private SplashScreen            _Splash             = null;
        private NavsuiteMessageFilter   _NavsuiteMessageFilter;
        private MasterAvailabilityHandler _MasterAvailabilityHandler;
        /// <summary>
        /// Marker shared between nodes' restarts. It is created before a master-driven restart,
        /// deleted by a client once that client has started, and deleted by the master in
        /// PerformMasterStartup, which then publishes a restart of the other nodes.
        /// </summary>
        private MarkerFile              _RestartClientsMarkerFile;
        private string                  _LocalMachineName   = Environment.MachineName;
        /// <summary>
        /// Holds the machine name that was recorded on first start. The constructor compares it
        /// with the current name to detect a renamed machine.
        /// </summary>
        private MarkerFile              _MachineNameMarkerFile; 
        /// <summary>
        /// Maximum allowed difference, in ticks, between local UTC and the master's "Nav.UTC" value
        /// before CheckTimeOffset raises an alarm. It stays 0 unless the SystemTimeTolerance
        /// setting parses, so by default any non-zero offset raises the alarm.
        /// </summary>
        private long                    _SystemTimeTolerance = 0;
        /// <summary>
        /// Periodic time check. It starts at 10,000 ms and is slowed to the configured check
        /// frequency after the first successful CheckTimeOffset call.
        /// </summary>
        private System.Timers.Timer     _SyncTimer = null;

        /// <summary>
        /// A Windows Forms timer, so its Tick handler WaitForKeypads runs on the GUI thread and can
        /// call splash and form methods directly.
        /// </summary>
        private System.Windows.Forms.Timer _timerWaitForKeypads;
        /// <summary>
        /// Ensures the startup-complete event is signalled to the monitoring process at most once.
        /// SignalAppMonitorStartupComplete checks it, and the callers set it afterwards.
        /// </summary>
        private bool                    _appMonitorIsNotifiedOfStartupComplete = false;
        /// <summary>
        /// True once ProvideUserInputDevice has shown the keypad-required screen.
        /// FinishStartingMainApp_Marshalled uses it to hide that screen, and WaitForKeypads uses it
        /// to avoid finishing startup itself.
        /// </summary>
        private bool                    _keypadRequiredIsShown = false;
        /// <summary>
        /// Set when the conditions of use are accepted. OnDataSourceSelectionCompleted_OnGUI
        /// proceeds to DoDataSourceSelection only after this is true, so data-source completion
        /// that arrives earlier is deferred to the acceptance path.
        /// </summary>
        private bool                    _TACAccepted = false;
        /// <summary>
        /// Unique id of the keypad that last reported a key press. It is handed to the main form as
        /// the controlling keypad and stays 0 if no key was pressed.
        /// </summary>
        private uint                    _keypadIDFromLastKeyDown;
        /// <summary>
        /// Ticks counted while no keypad is visible; compared with WAIT_FOR_KEYPAD_LIMIT.
        /// </summary>
        private int                     _waitForKeypadCount;
        /// <summary>
        /// Ticks counted while at least one keypad is visible; compared with
        /// WAIT_FOR_SUBSEQUENT_KEYPAD_LIMIT.
        /// </summary>
        private int                     _WaitForSubsequentKeypadCount;
        private int                     _dirtyCount;
        /// <summary>
        /// Keypads this node owns. It is filled by ProvideUserInputDevice (which replaces the list)
        /// and by the keypad-claimed event, and IdentifyKeypads uses it.
        /// </summary>
        private List<IOP30Device>       _claimedKeypads;
        private OP30Manager             _keypadManager;
        private SimnetKeypadManager     _simnetKeypadManager;

        /// <summary>
        /// Read by ExitApp: when true, Application.Restart is called before Application.Exit.
        /// HandleRestartApplication_OnGui sets it, and ExitApp and PowerDown clear it.
        /// </summary>
        private bool _RestartApplicationRequested = false;
        /// <summary>
        /// Together with _MainFormShown, this gates hiding the splash. Both must be true because
        /// the main form can be shown off-screen before data-source selection makes it visible, or
        /// the other way round.
        /// </summary>
        private bool _MainFormMadeVisible = false;
        /// <summary>
        /// Volatile so that a write on one thread is seen by reads on other threads without taking
        /// a lock.
        /// </summary>
        private volatile bool _InputDisabled = false;
        private bool _MainFormShown = false;

        /// <summary>
        /// Records that PerformMasterStartup entered its master-only block. PerformMasterShutdown
        /// undoes that work only when this is true, and then clears it.
        /// </summary>
        private bool _AttemptedToStartAsMaster = false;
        /// <summary>
        /// One-shot watchdog started by PerformShutdown when a shutdown timeout is configured. It
        /// is disposed either by its own callback or at the end of a shutdown that completes.
        /// </summary>
        private System.Threading.Timer _ShutdownTimeoutTimer;
        #endregion

        public static NavSuiteStartup Instance
        {
            [DebuggerStepThrough]
            get { return _Instance; }
        }

        /// <summary>
        /// Creates the singleton instance
        /// </summary>
        static NavSuiteStartup()
        {
            //'hard-code' singleton init to get rid of flag being set
            SingletonManagement.SingletonRegistry.SetInstantiationState(
                MethodInfo.GetCurrentMethod().DeclaringType, 
                SingletonManagement.InstantiationState.Initialising);

            // Creating the instance here means the first use of any static member of this class
            // runs the private constructor. That constructor may restart the machine, so a restart
            // can happen before Instance is even read.
            _Instance = new NavSuiteStartup();

            //'hard-code' singleton init to get rid of flag being set
            SingletonManagement.SingletonRegistry.SetInstantiationState(
                MethodInfo.GetCurrentMethod().DeclaringType,
                SingletonManagement.InstantiationState.Instantiated);
        }

        /// <summary>
        /// Keeps the machine name in step with the recorded one. On the first start it records the
        /// current name. On later starts a differing recorded name is applied and the machine is
        /// restarted so the name takes effect. Any exception is published and swallowed, so
        /// construction always completes.
        /// </summary>
        private NavSuiteStartup()
        {
            _claimedKeypads = new List<IOP30Device>();

            _RestartClientsMarkerFile   = new MarkerFile("RestartClients");
            _MachineNameMarkerFile      = new MarkerFile("MachineName");

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "NavSuiteStartup()");
            
            try
            {
                string currentMachineName = Environment.MachineName;

                if ( _MachineNameMarkerFile.Exists )
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Found MachineName marker file");
                    string machineName = _MachineNameMarkerFile.Contents();

                    // Only the first 15 characters are used, the length limit of a NetBIOS name.
                    // For example, a recorded "BRIDGE-STATION-PORT" (19 characters) becomes
                    // "BRIDGE-STATION-" before it is compared and set.
                    if ( machineName.Length > 15 )
                    {
                        machineName = machineName.Substring(0, 15);
                    }

                    // The comparison ignores case, so a recorded "nav1" matches a current "NAV1"
                    // and nothing is changed.
                    if ( String.Compare(machineName, currentMachineName, true) != 0 )
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Verbose, "Current machine name is different from previous machine name");
                        bool success = SystemName.SetBIOSNAME(machineName);

                        if ( success)
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "New machine name was set successfully or the unit is on a domain.");
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Restarting machine");
                            // After a successful rename, startup goes no further on this boot. If
                            // the rename fails, the marker is left unchanged, so the next start
                            // tries again.
                            ShutdownHelper.Restart();
                        }
                        else
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "New machine name could not be set");
                        }
                    }
                }
                else
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "No MachineName marker file found");
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Creating MachineName marker file containing: " + currentMachineName);
                    // The marker is written only when it is absent, so it keeps the first name
                    // seen rather than following later renames.
                    _MachineNameMarkerFile.Create(currentMachineName);
                }
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
        }
        
        public NavsuiteMessageFilter NavsuiteMessageFilter
        {
            get { return _NavsuiteMessageFilter; }
        }

        /// <summary>
        /// Main entry for a normal run. It waits for hardware services and an expected IP address,
        /// fixes screen modes, ensures a single instance, checks the security assembly, copies
        /// default files, migrates or restores data, sets up translations and then runs the message
        /// loop with the splash screen. On any exception, or once the loop returns, the finally
        /// block disposes the main form and the splash.
        /// </summary>
        public void PerformStartup()
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "PerformStartup()");
            try
            {
                // The waits run only when the application's HKLM key has ActualHardware set to the
                // string "1". A missing key, a missing value (the default is "0") or a non-string
                // value, which the as-cast turns into null, skips both waits.
                using (RegistryKey subkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Torrimex\NavSuite"))
                {
                    if ( subkey != null )
                    {
                        string actualHardware = subkey.GetValue("ActualHardware", "0") as string;

                        if ( actualHardware == "1" )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Start waiting for C-Map service");
                            // WaitForCmapService has no timeout, so startup blocks here until that
                            // Windows service reports Running.
                            WaitForCmapService();
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Finished waiting for C-Map service, start waiting for IP match");
                            WaitForIPAddress();
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Finished waiting for IP match");
                        }
                    }
                }

                Thread.CurrentThread.Name     = "GUI Thread";
                // Raised so that startup work on the GUI thread is favoured. DoDataSourceSelection
                // lowers the priority to BelowNormal once startup is complete.
                Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;

                // Log thread id. This does nothing when thead monitor is not mapped to a drive.
                ThreadMonitor.LogThreadID(Thread.CurrentThread);

                // Screen-mode enforcement applies only to the PLA product and only when the
                // hardware service is running to report monitor connections.
                if ( AppSettingsHelper.Product == ProductCode.PLA )
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Testing Screen Resolutions");
                    
                    if ( HardwareServiceHelper.HardwareServiceRunning )
                    {
                        CipProxy cipController = HardwareServiceHelper.CipController;

                        const int LARGE_WIDTH  = 1024;
                        const int LARGE_HEIGHT =  768;
                        const int SMALL_WIDTH  =  800;
                        const int SMALL_HEIGHT =  600;

                        int desiredWidth  = LARGE_WIDTH;
                        int desiredHeight = LARGE_HEIGHT;

                        // When all screens are graphic mode, we want to ensure that they are all the same mode..
                        bool restartRequired = false;
                        // Chooses 800x600 only when at least one connection reports No and neither
                        // reports Yes. For example, No and No gives 800x600, while No and Yes
                        // keeps 1024x768. Any other combination keeps 1024x768.
                        if ( (cipController.Connected            == CipProxy.MonitorConnected.No) ||
                             (cipController.ConnectedDigitalOnly == CipProxy.MonitorConnected.No)    )
                        {
                            // If one of the screens is not graphic mode, then they should all be...
                            if ( (cipController.Connected            != CipProxy.MonitorConnected.Yes) &&
                                 (cipController.ConnectedDigitalOnly != CipProxy.MonitorConnected.Yes)   )
                            {
                                desiredWidth     = SMALL_WIDTH;
                                desiredHeight    = SMALL_HEIGHT;
                            }
                        }

                        // Every screen whose bounds differ from the chosen mode is changed. The
                        // flags are named after the Win32 display-change options that store the
                        // mode in the registry for all users without applying it immediately,
                        // which is why a restart follows.
                        foreach ( Screen screen in Screen.AllScreens )
                        {
                            // Check the resolution of each screen...
                            if ( !(screen.Bounds.Width  == desiredWidth &&
                                   screen.Bounds.Height == desiredHeight)
                               )
                            {
                                restartRequired    = true;

                                string deviceName;
                                // Device names can contain a NUL terminator followed by leftover
                                // characters, so the text is cut at the first NUL. For example,
                                // "\\.\DISPLAY1\0xyz" becomes "\\.\DISPLAY1". The trimmed name is
                                // only used for the log line.
                                if ( screen.DeviceName.IndexOf( '\0' ) >= 0 )
                                {
                                    deviceName = screen.DeviceName.Substring(0, screen.DeviceName.IndexOf('\0'));
                                }
                                else
                                {
                                    deviceName = screen.DeviceName;
                                }

                                // No, so do a resolution change...
                                Helpers.Windows.ScreenResolution.SetResolution(
                                    screen, desiredWidth, desiredHeight, screen.BitsPerPixel,
                                    Helpers.Windows.DisplayChangeOptions.CDS_UPDATEREGISTRY |
                                    Helpers.Windows.DisplayChangeOptions.CDS_GLOBAL |
                                    Helpers.Windows.DisplayChangeOptions.CDS_NORESET);
                                
                                TraceLogFilter.WriteLine(TraceLevel.Verbose,
                                    "Changing Display '" + deviceName + "' to " + desiredWidth + "x" + desiredHeight);
                            }
                        }

                        // If the resolution of any screen was changes, restart...
                        if ( restartRequired )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Restarting so that resolution changes take effect...");
                            // RestartPhysical maps to an operating-system restart in
                            // HandleShutdown. The endless sleep below keeps this thread from
                            // continuing startup with the wrong screen mode while the machine goes
                            // down.
                            HandleShutdown(ShutdownType.RestartPhysical);
                            // Don't let anything else happen...
                            while (true)
                                Thread.Sleep(100);
                        }
                    }
                    else
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Verbose, "Hardware Service Not Running, Skipping Screen Test");
                    }
                 
                }

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Starting SimnetKeypadManager");
                // The keypad manager is obtained and its data-source completion event is hooked
                // before anything else. OnDataSourceSelectionCompleted can then fire at any later
                // point in startup.
                _simnetKeypadManager = SimnetKeypadManager.Instance;
                _keypadManager       = _simnetKeypadManager.KeypadManager;
                _simnetKeypadManager.DatasourcesAutoSourceSelectionCompleted += OnDataSourceSelectionCompleted;

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Killing other Navsuite Instances");
                // Other processes with the same name, including the Visual Studio hosting variant,
                // are killed. If any survives, this instance exits instead of running alongside
                // it.
                if ( !KillOtherInstances() )
                {
                    TraceLogFilter.WriteLine(TraceLevel.Error, "Could not kill other instances of Navsuite");
                    ExitApp();
                    return;
                }

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Checking security dll");
                string securityDllPath = "d:\\ns.dll";

                // The first failure shows a modal dialog and the assembly is then checked again.
                // Only a second failure ends startup, so the dialog gets a chance to run before
                // the decision is final.
                if ( !SecurityAssemblyChecker.CheckSecurityAssembly(securityDllPath) )
                {
                    ShowSecurityCheckFailureForm();
                }

                if ( !SecurityAssemblyChecker.CheckSecurityAssembly(securityDllPath) )
                {
                    ExitApp();
                    return;
                }

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Ensuring nodeconfig file exists");
                // Node configuration defaults are copied using the helper's default overwrite
                // rule. The translation and weather defaults that follow are copied only when the
                // default file is newer.
                FileSystemHelper.CopyDirectory(
                    DataDirectoryHelper.NodeConfigDefaultPath,
                    DataDirectoryHelper.NodeConfigPath,
                    new string[] { "*.*" });

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Copying default translation files if newer");

                FileSystemHelper.CopyDirectory(
                    DataDirectoryHelper.TranslationsDefaultPath,
                    DataDirectoryHelper.TranslationsPath,
                    new string[] { "*.*" },
                    OverwriteScenarios.IfNewer);

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Copying weather config files if newer");

                FileSystemHelper.CopyDirectory(
                    DataDirectoryHelper.WeatherConfigDefaultPath,
                    DataDirectoryHelper.WeatherConfigPath,
                    new string[] { "*.*" },
                    OverwriteScenarios.IfNewer);

                CreateDirectoriesAndShares();

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Performing CMAP screen calibration workaround");

                // Writes registry values and may swap a helper executable; see
                // PerformScreenCalibrationWorkAround. Failures inside it are published, not
                // thrown.
                PerformScreenCalibrationWorkAround();

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Erasing Large CMap log files");

                EraseLargeCMapLogFiles();
                
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Checking validity of data");

                // For each migratable data type, the loop walks down from the written schema
                // version to the newest version whose files are valid. For example, written 5 with
                // versions 5 and 4 invalid and 3 valid gives a read version of 3, and data
                // migrates from 3 to 5. If 5 is valid, nothing happens. If no version is valid,
                // the loop ends at 0 and factory defaults are restored.
                foreach ( DataType dataType in DataMigratationHelper.MigratableDataTypes )
                {
                    int writtenFileVersion = DatabaseVersion.GetDataSchemaVersion(dataType);
                    int readFileVersion    = writtenFileVersion;
                    
                    // Find the most recent schema version for which all data is valid...
                    for ( ; readFileVersion >= 1;  readFileVersion-- )
                    {
                        bool valid = DatabaseServer.DataRecovery.EnsureFilesAreValid(dataType, readFileVersion);
                        if ( valid )
                        {
                            // Found the version for which the data is valid...
                            break;
                        }
                    }

                    if ( readFileVersion != writtenFileVersion )
                    {
                        // A read version of 0 means no version from the written one down to 1 had
                        // valid files. This is also the only way to reach this branch, because a
                        // valid written version leaves the two versions equal.
                        if ( readFileVersion == 0 )
                        {
                            string msg = "No current data found for " + dataType;
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, msg);
                            DataMigrationLogHelper.LogMessage(msg);
                            
                            msg = "Restoring Factory Defaults for " + dataType;
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, msg);
                            DataMigrationLogHelper.LogMessage(msg);
                            
                            DatabaseServer.DataRecovery.RestoreFactoryDefaults(dataType);
                        }
                        else
                        {
                            // Valid data lives in a subfolder named after its version number under
                            // the type's current path. For read version 3 this gives "<current
                            // path>\3", and that folder is the source of the migration.
                            string currentFolder = Path.Combine(
                                DataDirectoryHelper.CurrentPath(dataType),
                                readFileVersion.ToString());
                            
                            DirectoryInfo schemaCurrentDir = new DirectoryInfo(
                                DataDirectoryHelper.CurrentSchemaCurrentPath(dataType));

                            DirectoryInfo dataCurrentDir   = new DirectoryInfo(currentFolder);
                                            
                            string msg = String.Format("Most recent schema for {0} with valid data is {1}, current schema is {2}",
                                dataType, readFileVersion, writtenFileVersion);
                            
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, msg);
                            DataMigrationLogHelper.LogMessage(msg);

                            msg = "Performing schema migration for " + dataType;
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, msg);
                            DataMigrationLogHelper.LogMessage(msg);

                                            
                            DatabaseServer.DataRecovery.PerformMigration(dataType, schemaCurrentDir, dataCurrentDir, readFileVersion,
                                DatabaseVersion.GetDataSchemaVersion(dataType));
                        }
                    }
                }
                
                // A master named "localhost" in any letter case is replaced with this machine's
                // name, so the stored master identity names a real node. Other code compares the
                // master identity with node names.
                if ( NodeConfigHelper.Instance.MasterNode.ToLower() == "localhost" )
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "No master configured, setting this machine as master");
                    NodeConfigHelper.Instance.MasterNode = Environment.MachineName;
                }

                // Unlike the recovery and security forms, there is no fallback to a default
                // language here. A failure jumps to the outer catch and the application exits.
                string currentLanguage = LocalSetupProperties.Instance.SystemLanguage;

                string finalTranslationsPath = DataDirectoryHelper.TranslationsPath;

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing Language translation");

                    LT.Initialize(finalTranslationsPath, currentLanguage);
                
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Instantiating Splash Screen");
                // The splash receives StartMainApp as its start delegate and the current theme.
                // The events hooked just below connect its buttons and screens to the keypad,
                // conditions-of-use and data-source steps.
                _Splash = new SplashScreen(new ThreadStart(StartMainApp), ThemeController.Instance.CurrentTheme);

                // add message filter to override generic message handling
                _NavsuiteMessageFilter = new NavsuiteMessageFilter(frmMain.Instance, _Splash);
                // The filter is removed again at the start of PerformShutdown, before the forms
                // are closed.
                Application.AddMessageFilter(_NavsuiteMessageFilter);

                frmMain.Instance.KeypadClaimedDuringStartupEvent += frmMain_KeypadClaimedOnStartup;
                _Splash.ContinueWithoutOP30EventHandler += splash_KeyPressOrMouseClick;
                _Splash.ConditionsOfUseAccepted += splash_ConditionsOfUseAccepted;
                _Splash.DoDataSourceSelection += _Splash_DoDataSourceSelection;

                // If for some reason AppRestarter raises its event, we need to respond...
                _RestartApplicationRequested = false;
                // The flag is cleared before the handler is attached, so only a restart request
                // made during this run can make ExitApp call Application.Restart.
                AppRestarter.Instance.RestartApplicationRequested += HandleRestartApplication;
                
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Starting application loop");

                // The finally block below runs once RunApp returns or an exception escapes it, and
                // disposes the main form and the splash.
                SingletonApplicationContext.RunApp(_Splash);
            }
            catch ( Exception exception )
            {
                // The exception is published before ExitApp, which also honours a restart request
                // that is already pending.
                ExceptionManager.Publish(exception);
                ExitApp();
            }
            finally
            {
                // The main form is disposed only when the splash was created, because the main
                // form is first touched through frmMain.Instance after the splash was constructed.
                if ( _Splash != null )
                {
                    // This is necessary, otherwise whicle debugging the appmonitor, mainform remains even after
                    // exiting via the exit button.
                    frmMain.Instance.Dispose();

                    _Splash.Close();
                    _Splash.Dispose();
                    _Splash = null;
                }

                // Garbage collect...
                GC.Collect();
                // WaitForPendingFinalizers after Collect lets finalizers of the just-disposed
                // forms run before the method returns.
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Clears the read-only attribute on each file, subdirectories included, before the
        /// recursive delete, then recreates the empty directory.
        /// </summary>
        private void EraseWeatherDataFiles()
        {
            string weatherDataPath = DataDirectoryHelper.WeatherDataPath;
            DirectoryInfo weatherDataDirInfo = new DirectoryInfo(weatherDataPath);

            if ( weatherDataDirInfo.Exists )
            {
                // Every file, including those in subdirectories, has its attributes reset first,
                // because deleting a directory tree throws on read-only files. Attributes on the
                // directories themselves are not changed.
                FileInfo[] files = weatherDataDirInfo.GetFiles("*", SearchOption.AllDirectories);
                foreach ( FileInfo file in files )
                {
                    File.SetAttributes(file.FullName, FileAttributes.Normal);
                }

                weatherDataDirInfo.Delete(true);
            }
            // Runs whether or not the directory existed, so a successful call always leaves an
            // empty weather data directory behind.
            weatherDataDirInfo.Create();
        }

        /// <summary>
        /// Stand-alone recovery path. It prepares configuration and translations in the same way as
        /// PerformStartup and then runs its own message loop with RecoveryForm until that form
        /// closes. Any failure is reported in a message box rather than published.
        /// </summary>
        public void ShowRecoveryForm()
        {
            try
            {
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Ensuring nodeconfig file exists");
                FileSystemHelper.CopyDirectory(
                    DataDirectoryHelper.NodeConfigDefaultPath,
                    DataDirectoryHelper.NodeConfigPath, 
                    new string[] { "*.*" });

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Copying default translation files if newer");
                
                FileSystemHelper.CopyDirectory(
                    DataDirectoryHelper.TranslationsDefaultPath,
                    DataDirectoryHelper.TranslationsPath, 
                    new string[] { "*.*" }, 
                    OverwriteScenarios.IfNewer);

                
                // The default is set first so that the swallowed lookup failure below still leaves
                // a language to initialise with.
                string currentLanguage = LT.DefaultLanguage;
                try
                {
                    // Suppressed because this can fail at the early stages of the startup process...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, @"Getting the current language");
                    currentLanguage = LocalSetupProperties.Instance.SystemLanguage;
                }
                catch { }    

                string finalTranslationsPath = DataDirectoryHelper.TranslationsPath;

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing Language translation");
                LT.Initialize(finalTranslationsPath, currentLanguage);

                // Application.Run blocks until RecoveryForm closes. This method therefore returns
                // only after the recovery UI is finished.
                Application.Run(new RecoveryForm());
            }
            catch ( Exception exception )
            {
                MessageBox.Show(
                    "Could not show RecoveryForm due to " + exception.GetType().Name + " " + exception.Message);
            }
        }
         
        /// <summary>
        /// Called from PerformStartup before the application message loop exists. It repeats the
        /// configuration and translation preparation so the dialog can be shown translated, and a
        /// failure is shown in a message box.
        /// </summary>
        private void ShowSecurityCheckFailureForm()
        {
            try
            {
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Ensuring nodeconfig file exists");
                FileSystemHelper.CopyDirectory(
                    DataDirectoryHelper.NodeConfigDefaultPath,
                    DataDirectoryHelper.NodeConfigPath,
                    new string[] { "*.*" });

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Copying default translation files if newer");
                
                FileSystemHelper.CopyDirectory(
                    DataDirectoryHelper.TranslationsDefaultPath,
                    DataDirectoryHelper.TranslationsPath,
                    new string[] { "*.*" },
                    OverwriteScenarios.IfNewer);

                
                string currentLanguage = LT.DefaultLanguage;
                try
                {
                    // Suppressed because this can fail at the early stages of the startup process...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, @"Getting the current language");
                    currentLanguage = LocalSetupProperties.Instance.SystemLanguage;
                }
                catch { }

                string finalTranslationsPath = DataDirectoryHelper.TranslationsPath;

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing Language translation");
                LT.Initialize(finalTranslationsPath, currentLanguage);

                SecurityCheckFailureForm form = new SecurityCheckFailureForm();

                // ShowDialog runs its own modal loop and returns when the user closes the form.
                // PerformStartup then repeats the security check.
                form.ShowDialog();

                form = null;
            }
            catch ( Exception exception )
            {
                MessageBox.Show(
                    "Could not show SecurityCheckFailureForm due to " + exception.GetType().Name + " " + exception.Message);
            }
        }

        /// <summary>
        /// Compares local UTC with the master's "Nav.UTC" channel. It returns true only after
        /// startup is complete and the channel is available with a DateTime value. It records
        /// offsets of more than 10 seconds in NSDateTime.UtcError and, when asked, raises the
        /// SystemTime alarm. Every other path, including exceptions, returns false.
        /// </summary>
        public bool CheckTimeOffset(bool raiseAlarm)
        {
            try
            {
                if ( StartUpEvents.Instance.StartupComplete )
                {
                    NSDateTime dt = NSDateTime.Instance;
                    DateTime currentNSTime = dt.Now;

                    IClientChannels cch = ClientChannelHandler.Instance.ClientChannels;
                    if ( cch == null )
                        return false;

                    IClientChannel cc = cch["Nav.UTC"];
                    if ( cc == null )
                        return false;

                    if ( cc.IsAvailable )
                    {
                        DateTime masterUTCTime;
                        if ( cc.CurrentValue is DateTime )
                        {
                            masterUTCTime = (DateTime)cc.CurrentValue;
                        }
                        else
                        {
                            return false;
                        }

                        // The offset is positive when the master is ahead. For example, a master
                        // at 12:00:15 and a local clock at 12:00:00 give +15 s, which is
                        // 150,000,000 ticks.
                        long offset    = masterUTCTime.Ticks - DateTime.UtcNow.Ticks;
                        long offsetAbs = offset;
                        if( offset < 0 )
                            offsetAbs *= -1;

                        // 10 seconds is 100,000,000 ticks. The 15 s example is recorded as the UTC
                        // error, while a 5 s offset resets the error to 0.
                        if( offsetAbs > TimeSpan.TicksPerSecond * 10 )  // Greater than 10 seconds...
                        {
                             NSDateTime.Instance.UtcError = offset;
                        }
                        else
                        {
                            NSDateTime.Instance.UtcError = 0;
                        }

                        // The alarm threshold is separate from the 10 s UTC-error threshold. With
                        // a tolerance of 2000 ms (20,000,000 ticks), a 5 s offset raises the alarm
                        // even though UtcError stays 0.
                        if ( raiseAlarm == true && 
                            offsetAbs > _SystemTimeTolerance  )
                        {
                            // Raise the alarm...
                            ICommand raiseAlarmCmd = new RaiseAlarmCmd("SystemTime", new String[] { Environment.MachineName} );
                            if ( raiseAlarmCmd != null )
                            {
                                ModelServerFacade.ExecuteCommand(raiseAlarmCmd, true);
                            }
                        }
                        
                        // True means a comparison was made, even when the clocks differ. The sync
                        // timer uses it to switch to its slower interval.
                        return true;
                    }
                }
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            return false;
        }

        /// <summary>
        /// Clears the read-only flag on every file below the given entry by recursing into
        /// directories. The directories' own attributes are left unchanged.
        /// </summary>
        private void MakeWritable(FileSystemInfo fileSystemInfo)
        {
            if ( (fileSystemInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory )
            {
                FileSystemInfo[] fileSystemInfos = ((DirectoryInfo)fileSystemInfo).GetFileSystemInfos();
                foreach ( FileSystemInfo fileSysteminfo in fileSystemInfos )
                {
                    MakeWritable(fileSysteminfo);
                }
                return;
            }

            ((FileInfo)fileSystemInfo).IsReadOnly = false;
        }

        /// <summary>
        /// Compares dot-separated numeric parts from the left, over the length of currentName only.
        /// For example, "2.9.9" to "2.10.3" is newer because 10 &gt; 9, while "2.1" to "2.1.5" is
        /// not, because the extra part is never looked at. Equal versions, null or empty names
        /// return false. A non-numeric part makes Convert.ToInt32 throw.
        /// </summary>
        private bool VersionIsNewer(string currentName, string upgradeName)
        {
            if ( currentName == null || currentName == string.Empty )
            {
                return false;
            }
            if ( upgradeName == null || upgradeName == string.Empty )
            {
                return false;
            }

            string[] currentVersionParts = currentName.Split(new char[] { '.' });
            string[] upgradeVersionParts = upgradeName.Split(new char[] { '.' });

            for ( int i = 0; i < currentVersionParts.Length; i++ )
            {
                if ( upgradeVersionParts.Length > i )
                {
                    if ( Convert.ToInt32(upgradeVersionParts[i]) > Convert.ToInt32(currentVersionParts[i]) )
                    {
                        return true;
                    }
                    if ( Convert.ToInt32(upgradeVersionParts[i]) < Convert.ToInt32(currentVersionParts[i]) )
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Subscribed through EventMediatorFacade.Subscribe(this) by its attribute. Each node
        /// decides from its own master status whether the request applies to it. ThisNode and
        /// AllPhysicalClients act only on the master, OtherNodes acts only on clients, and AllNodes
        /// acts everywhere. Values not listed do nothing.
        /// </summary>
        [EventHandler(typeof(ShutdownNodesEventArgs))]
        private void HandleShutdownNodesEventArgs(
            NodeTypesToShutdown nodeTypesToShutdown, 
            ShutdownType shutdownType)
        {
            MarkerFile markerFile;
            switch( nodeTypesToShutdown )
            {
                case NodeTypesToShutdown.ThisNode:
                    if ( NodeConfigHelper.Instance.IsMaster )
                    {
                        HandleShutdown(shutdownType);
                    }
                    break;
                case NodeTypesToShutdown.OtherNodes:
                    if ( !NodeConfigHelper.Instance.IsMaster )
                    {
                        HandleShutdown(shutdownType);
                    }
                    break;
                case NodeTypesToShutdown.AllNodes:
                    HandleShutdown(shutdownType);
                    break;
                case NodeTypesToShutdown.AllPhysicalClients:
                    // The marker is created before the master shuts down. When the master runs
                    // PerformMasterStartup again, it finds the marker and publishes a restart for
                    // the other nodes.
                    if ( NodeConfigHelper.Instance.IsMaster )
                    {
                        markerFile = new MarkerFile("RestartClients");
                        markerFile.Create();
                        HandleShutdown(shutdownType);
                    }
                    break;
            }
        }

        /// <summary>
        /// Restart restarts only the application, through AppRestarter. RestartPhysical, Standby,
        /// Hibernate and Off act on the whole machine. Any other value does nothing.
        /// </summary>
        private void HandleShutdown(ShutdownType shutdownType)
        {
            switch(shutdownType)
            {
                case ShutdownType.Restart:
                    AppRestarter.Instance.RequestApplicationRestart(true);
                    break;

                case ShutdownType.RestartPhysical:
                    ShutdownHelper.Restart();
                    break;

                case ShutdownType.Standby:
                    ShutdownHelper.Standby();
                    break;

                case ShutdownType.Hibernate:
                    ShutdownHelper.Hibernate();
                    break;

                case ShutdownType.Off:
                    ShutdownHelper.Shutdown();
                    break;
            }
        }

        /// <summary>
        /// Writes fixed calibration values into the chart software's registry keys. It then uses
        /// the COM class registration to find that software's folder and replaces ruler.exe there
        /// with DoNothing.exe taken from the current working directory. The two halves have
        /// separate try blocks, so a failure in the first does not skip the second.
        /// </summary>
        private void PerformScreenCalibrationWorkAround()
        {
            RegistryKey screenInfoKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\C-Map");
            RegistryKey calKey        = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\C-Map\CalibrateDlg");
            
            try
            {
                calKey.SetValue("Units", 1, RegistryValueKind.DWord); // British
                // The same four raw bytes are stored as binary data for both Width and Height.
                calKey.SetValue("Width",  new byte[] { 0, 128, 87, 64 }, RegistryValueKind.Binary);
                calKey.SetValue("Height", new byte[] { 0, 128, 87, 64 }, RegistryValueKind.Binary);
                
                // Screen size and the per-resolution values come from application settings, so
                // changing them in configuration changes what is written here on every start.
                screenInfoKey.SetValue("ScreenSize",    AppSettingsHelper.ScreenSizeInches,     RegistryValueKind.DWord);
                screenInfoKey.SetValue("DPM (800x600)", AppSettingsHelper.DPM800x600,           RegistryValueKind.String);
                screenInfoKey.SetValue("DPM (1024x768)", AppSettingsHelper.DPM1024x768,         RegistryValueKind.String);
                screenInfoKey.SetValue("DPM (1280x1024)", AppSettingsHelper.DPM1280x1024,       RegistryValueKind.String);
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
            finally
            {
                if ( screenInfoKey != null )
                    screenInfoKey.Close();

                if ( calKey != null )
                    calKey.Close();
            }

            RegistryKey mouseKey = null;
            try
            {
                mouseKey = Registry.ClassesRoot.CreateSubKey(    
                                       @"CLSID\{5381FAA4-AD39-11d2-9BAB-0080ADB76CD2}\InprocServer32");

                // The folder comes from the default value of the InprocServer32 key, which holds
                // the registered DLL path. If that value is absent, the null causes an exception
                // that is published below.
                string       cmapDir  = Path.GetDirectoryName(mouseKey.GetValue("").ToString());
                string       fake     = "DoNothing.exe";
                string       actual   = Path.Combine(cmapDir, "ruler.exe");

                FileInfo actualfi = new FileInfo(actual);
                // A relative name, so it is resolved against the process's current directory and
                // not the chart folder.
                FileInfo fakefi   = new FileInfo(fake);

                // The swap happens only when both files exist. Because MoveTo moves DoNothing.exe
                // away, later starts skip the swap until a new copy is placed in the working
                // directory.
                if ( fakefi.Exists && actualfi.Exists )
                {
                    string backedUp    = Path.Combine(actualfi.DirectoryName, "_" + actualfi.Name);
                    FileInfo backedUpfi = new FileInfo(backedUp);

                    // An existing backup "_ruler.exe" is kept, and the current ruler.exe is
                    // deleted rather than overwriting the backup. This keeps the first backed-up
                    // copy.
                    if ( backedUpfi.Exists )
                    {
                        actualfi.Delete();
                    }
                    else
                    {
                        actualfi.MoveTo(backedUp);
                    }

                    fakefi.MoveTo(actual);
                }
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
            finally
            {
                if ( mouseKey != null )
                    mouseKey.Close();
            }
        }
        
        /// <summary>
        /// Handles AppRestarter's request, which may arrive on any thread. Further invokes through
        /// the application context are blocked first. The restart work is queued to the GUI thread
        /// with BeginInvoke, and the raising thread is handed to ThreadKiller. If there is no main
        /// form, only the invoke block takes effect.
        /// </summary>
        private void HandleRestartApplication(object sender, EventArgs args)
        {
            SingletonApplicationContext.AllowInvoke = false;
            Form mainForm = SingletonApplicationContext.MainForm;

            if ( mainForm != null )
            {
                if ( mainForm.InvokeRequired )
                {
                    mainForm.BeginInvoke(new ThreadStart(HandleRestartApplication_OnGui));

                    // Kill the current thread...
                    Thread currentThread = Thread.CurrentThread;
                    ThreadKiller.Kill(ref currentThread);
                    return;
                }

                // ReSharper disable once RedundantIfElseBlock
                else
                {
                    HandleRestartApplication_OnGui();
                }
            }
        }
        
        /// <summary>
        /// Sets the restart flag before the shutdown so that ExitApp, run afterwards, calls
        /// Application.Restart and not just Exit. Swapping these steps would turn the restart into
        /// a plain exit.
        /// </summary>
        private void HandleRestartApplication_OnGui()
        {
            _RestartApplicationRequested = true;
            PerformShutdown();

            try
            {
                ExitApp();
            }
            catch { }
        }

        /// <summary>
        /// Raised by the main form when a keypad is claimed while the keypad-required screen is up.
        /// The keypad is remembered for identification, and startup is finished on the GUI thread.
        /// </summary>
        private void frmMain_KeypadClaimedOnStartup(object sender, IOP30Device e)
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, 
                "New keypad claimed on startup event handled: " +
                    SimnetKeypadManager.Instance.GetSettingFromKeypad(e, "Nmea2000UniqueId"));
           
            _claimedKeypads.Add(e);
            
            SingletonApplicationContext.Invoke(new ThreadStart(FinishStartingMainApp_Marshalled));
        }

        /// <summary>
        /// The splash's continue-without-keypad action. Startup finishes without any keypad having
        /// been claimed.
        /// </summary>
        private void splash_KeyPressOrMouseClick(object sender, EventArgs e)
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Keypress/MouseClick from Keypad Required screen.");
            SingletonApplicationContext.Invoke(new ThreadStart(FinishStartingMainApp_Marshalled));
        }

        private void splash_ConditionsOfUseAccepted(object sender, EventArgs e)
        {
            ConditionsOfUseAccepted();
        }

        private void  _Splash_DoDataSourceSelection(object sender, EventArgs e)
        {
 	        DoDataSourceSelection();
        }

        /// <summary>
        /// Records the acceptance and hides the terms screen if it was shown. On PLA with no data
        /// sources, when the setting asks for it, the data-sources-needed screen is shown and the
        /// flow waits for the splash or the keypad manager to call DoDataSourceSelection. Otherwise
        /// data-source selection runs at once.
        /// </summary>
        private void ConditionsOfUseAccepted()
        {
            _TACAccepted = true;

            if ( AppSettingsHelper.ShowTermsAndConditions )
            {
                _Splash.HideTermsAndConditions();
            }

            if ( _simnetKeypadManager.NoDataSources && AppSettingsHelper.Product == ProductCode.PLA && AppSettingsHelper.ShowDataSourceSelectionNeeded )
            {
                _Splash.ShowDataSourcesNeeded();
            }
            else
            {
                // Lets the splash repaint after the terms screen is hidden, before the longer
                // data-source work runs on this thread.
                Application.DoEvents();

                DoDataSourceSelection(); 
            }
        }

        /// <summary>
        /// Final visible step of startup. It resets data-source selection when none exist on PLA,
        /// hides the data-sources-needed screen, moves the main form into view and marks startup
        /// complete. That mark is what lets CheckTimeOffset start comparing clocks.
        /// </summary>
        private void DoDataSourceSelection()
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "DoDataSourceSelection: NoDataSources: " + _simnetKeypadManager.NoDataSources.ToString());

            if (_simnetKeypadManager.NoDataSources && AppSettingsHelper.Product == ProductCode.PLA && AppSettingsHelper.ShowDataSourceSelectionNeeded)
            {
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "About to SetGlobalResetDataSourceSelection");
                _simnetKeypadManager.SetGlobalResetDataSourceSelection();
            }

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Hiding DataSourceSelectionNeeded screen");
            _Splash.HideDatasourcesNeeded();

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Showing main form");
            frmMain mainForm = frmMain.Instance;
            mainForm.BringToFront();
            DisplayScreen.MoveFormIntoVisibleArea(mainForm);
            Application.DoEvents();

            // One of the two flags that HideSplashIfMainFormShownAndVisible needs. The other is
            // set when the form's Shown event fires.
            _MainFormMadeVisible = true;
 
            StartUpEvents.Instance.StartupComplete = true;

            // Bit of a hack to ensure that Navsuite gets out of boot sequence before AppRestarter starts timer...
            Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;

            HideSplashIfMainFormShownAndVisible();
        }
        
        public bool InputDisabled
        {
            get
            {
                return _InputDisabled;
            }

            set
            {
                _InputDisabled = value;
            }
        }

        /// <summary>
        /// Delegate given to the splash. It marshals the real work onto the GUI thread through the
        /// application context.
        /// </summary>
        private void StartMainApp()
        {
            SingletonApplicationContext.Invoke(new ThreadStart(StartMainApp_Marshalled));
        }

        /// <summary>
        /// Core GUI-thread startup. It configures remoting and the time-sync timer, forces the
        /// server singletons to exist, initialises the main form and every shared handler, and
        /// subscribes to master availability. It ends by waiting for keypads or finishing startup
        /// directly. It holds the same type lock as PerformShutdown and ExitApp; that lock is
        /// re-entrant on this thread, so the catch can call both without deadlocking.
        /// </summary>
        private void StartMainApp_Marshalled()
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "StartMainApp_Marshalled()");

            // Log thread id.
            ThreadMonitor.LogThreadID(Thread.CurrentThread, "StartMainApp_Marshalled");

            lock(typeof(NavSuiteStartup))
            {
                Application.DoEvents();
                
                try
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Configuring remoting");
                    // Remoting channels and objects come from the application's own configuration
                    // file, with security enforcement turned off (the false argument).
                    RemotingConfiguration.Configure(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, false);

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Stopping VNIB");
                    // Stopped here on every node. PerformMasterStartup starts these services again
                    // only when this node takes the master role.
                    HardwareServiceHelper.StopVnibServices();

                    double toleranceMS = 0;
                    // Milliseconds become ticks, so 2000 ms gives 20,000,000 ticks. An absent or
                    // unparsable setting leaves the tolerance at 0.
                    if( double.TryParse(ConfigurationManager.AppSettings["SystemTimeTolerance"], out toleranceMS) )
                    {
                        _SystemTimeTolerance = TimeSpan.FromMilliseconds(toleranceMS).Ticks;
                    }

                    double checkFrequency = 30000; // should be right for a 2^31 timer...
                    // A missing or unparsable setting keeps the 30,000 ms default.
                    if( !double.TryParse(ConfigurationManager.AppSettings["SystemTimeCheckFrequency"], out checkFrequency) )
                    {
                        // TryParse sets its output to 0 on failure, so the default has to be
                        // assigned again here.
                        checkFrequency = 30000;
                    }
                    // The first checks run every 10,000 ms. The Elapsed handler runs on a
                    // thread-pool thread, because no synchronising object is set. After the first
                    // check that returns true, the interval becomes checkFrequency if that is
                    // larger. For example, with the default the checks run every 10 s until the
                    // master time is readable and then every 30 s.
                    _SyncTimer = new System.Timers.Timer(10000);
                    _SyncTimer.Elapsed += delegate(object sender, ElapsedEventArgs e)
                    {
                        bool timeIsOk = CheckTimeOffset(true);

                        if( timeIsOk && _SyncTimer.Interval < checkFrequency )
                        {
                            _SyncTimer.Interval = checkFrequency; // reset to really slow frequency;
                        }
                    };

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Starting time synchronization check timer");
                    _SyncTimer.Start();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Synchronising CMap server setting with Navsuite master setting");
                    // The configured master node becomes the license server, so licensing follows
                    // the same node as the rest of the system.
                    SynchronizeCmapMasterWithNavSuiteMaster();
                    
                    // When the dialog closes, the current page is redisplayed and the alarm UI is
                    // re-evaluated.
                    MasterStatusDialog.MasterStatusDialogClosed += MasterStatusDialog_MasterStatusDialogClosed;

                    // And get all these initialised so that the GUI doesn't ask them to initialise themselves...

                    NodeStatusRegister   nsr    = NodeStatusRegister.Instance;
                    NodeStatusNotifier   nsn    = NodeStatusNotifier.Instance;

                    AxisCameraManager   cameraManager = AxisCameraManager.Instance;

                    frmMain mainApp = frmMain.Instance;

                    mainApp.FormClosing += theMainForm_FormClosing;
                    mainApp.Closed      += theMainForm_Closed;

                    // NetworkChange raises this event on a non-GUI thread. The handler therefore
                    // marshals its work through the application context.
                    NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;

                    // NMEA2000 channel
                    try
                    {
                        // Touching Instance creates the NMEA 2000 listener. A failure is only
                        // logged, so startup continues without NMEA 2000 data and without the bus
                        // on/off alarm handlers.
                        Nmea2000ChannelDataListener nmea2000CDL = Nmea2000ChannelDataListener.Instance;
                        
                        SimNetMulticastEvents.BusOn  += SimNetMulticastEvents_BusOn;
                        SimNetMulticastEvents.BusOff += SimNetMulticastEvents_BusOff;

                        TraceLogFilter.WriteLine("NMEA2000 initialized");
                    }
                    catch(Exception e)
                    {
                        TraceLogFilter.WriteLine(e.ToString());
                    }

                    Application.DoEvents();
                    TraceLogFilter.WriteLine("Done DoEvents");

                    // Keypad hardware is connected only when keypads are not ignored. The same
                    // setting later decides whether startup waits for keypads.
                    if ( !AppSettingsHelper.IgnoreOP30 )
                    {
                        SetUpOP30();
                    }
                    TraceLogFilter.WriteLine("Done SetUpOP30()");
                    
                    try
                    {
                        // Touching Instance creates the singleton here, with failures silently
                        // ignored. The same pattern follows for the model and radar server
                        // singletons.
                        DataCacheServerSingleton dummy = DataCacheServerSingleton.Instance;
                    }
                    catch {}
                    TraceLogFilter.WriteLine("Done DataCacheServerSingleton");
                    
                    try
                    {
                        // Invoke a 'dummy' operation of the  ModelServerSingleton instance
                        ModelServerSingleton dummy = ModelServerSingleton.Instance;
                    }
                    catch {}
                    TraceLogFilter.WriteLine("Done ModelServerSingleton");
                    
                    try
                    {
                        RadarServerSingleton dummy = RadarServerSingleton.Instance;
                    }
                    catch {}
                    TraceLogFilter.WriteLine("Done RadarServerSingleton");

                    // Need to do this here because will only happen later in NodRuntime,
                    // but it is needed early in the instanciation
                    EventMediatorFacade.Publish(new NodeStatusRequestEventArgs());
                    TraceLogFilter.WriteLine("Done NodeStatusRequestEventArgs");

                    // Also initialise the local radar server...
                    NRadarServer rs = NRadarServer.Instance;
                    // Initialised before the main form so that the form finds a radar server when
                    // it is set up.
                    rs.Init();
                    TraceLogFilter.WriteLine("Done NRadarServer");

                    // Initialise the Navigation...
                    mainApp.InitialiseForm();
                    TraceLogFilter.WriteLine("Done InitialiseForm()");

                    // Subscribe to events...
                    SharedModuleManager.ChartHandler.InitializeSucceeded += ChartHandler_InitializeSucceeded;
                    SharedModuleManager.ChartHandler.InitializeFailed += ChartHandler_InitializeFailed;
                    TraceLogFilter.WriteLine("Done EventHandlers");

                    // Finally, do some data handler initializing...

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing LeaseHandler");
                    // The shared handlers are initialised one after another with no guard of their
                    // own. A failure in any of them goes to the outer catch, which shuts down and
                    // exits.
                    SharedModuleManager.LeaseHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing ChartHandler");
                    SharedModuleManager.ChartHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing Chart3DHandler");
                    SharedModuleManager.Chart3DHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing TrackHandler");
                    SharedModuleManager.TrackHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing VoyageHandler");
                    SharedModuleManager.VoyageHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing UserObjectHandler");
                    SharedModuleManager.UserObjectHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing AnchorHandler");
                    SharedModuleManager.AnchorHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing LeaseHandler");
                    SharedModuleManager.RadarSpokeHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing RadarHandler");
                    SharedModuleManager.RadarHandler.Initialize();
                    
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing SounderHandler");
                    SharedModuleManager.SounderHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing RadarTargetHandler");
                    SharedModuleManager.RadarTargetHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing LeaseHandler");
                    SharedModuleManager.RouteHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing VesselSpecHandler");
                    SharedModuleManager.VesselSpecHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing NavSettingsHandler");
                    SharedModuleManager.NavSettingsHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing SelectionHandler");
                    SharedModuleManager.SelectionHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing TidesHandler");
                    SharedModuleManager.TidesHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing UserNamedDevicesHandler");
                    SharedModuleManager.UserNamedDevicesHandler.Initialize();
                    
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing AISHandler");
                    SharedModuleManager.AISHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing EngineHandler");
                    SharedModuleManager.NMEA2000DataPacketHandler.Initialize();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing UIModeHandler");
                    SharedModuleManager.UIModeHandler.Initialize();

                    // If I am a client, then remove the marker file...
                    if ( !NodeConfigHelper.Instance.IsMaster )
                    {
                        try
                        {
                            // A client deletes the restart marker as soon as it has come up, so a
                            // marker that was copied or left over does not trigger another
                            // restart.
                            if ( _RestartClientsMarkerFile.Exists )
                                _RestartClientsMarkerFile.Delete();
                        }
                        catch (Exception exception)
                        {
                            ExceptionManager.Publish(exception);
                        }
                    }
                    
                    // Subscribe to events relating to master availability...
                    _MasterAvailabilityHandler = MasterAvailabilityHandler.Instance;
                    // All master-availability events are attached before the handler is enabled,
                    // so the first transitions it reports are delivered.
                    _MasterAvailabilityHandler.MasterAvailable          += _MasterAvailabilityHandler_MasterAvailable;
                    _MasterAvailabilityHandler.MasterStartingLocally    += _MasterAvailabilityHandler_MasterStartingLocally;
                    _MasterAvailabilityHandler.MasterUnavailable        += _MasterAvailabilityHandler_MasterUnavailable;
                    _MasterAvailabilityHandler.BeforeMasterNodeChanged  += _MasterAvailabilityHandler_BeforeMasterNodeChanged;
                    _MasterAvailabilityHandler.AfterMasterNodeSet       += _MasterAvailabilityHandler_AfterMasterNodeChanged;
                    _MasterAvailabilityHandler.AfterMasterStatusChanged += _MasterAvailabilityHandler_AfterMasterStatusChanged;

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Enabling MasterAvailabilityHandler");
                    _MasterAvailabilityHandler.Enabled = true;

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Creating Event Mediator subscriptions for MainForm");
                    // Attribute-marked handlers on the main form and on this object, such as
                    // HandleShutdownNodesEventArgs, start receiving mediator events from here on.
                    EventMediatorFacade.Subscribe(mainApp);

                    // Subscribe to these events
                    EventMediatorFacade.Subscribe(this);

                    // Kick the radar server now...
                    EventMediatorFacade.Publish(new RequestRadarServerAvailableEventArgs());

                    frmMain frm = frmMain.Instance;

                    // Move the main form off of the visible area of the screen, so that we don't see it while all the plugins are loading (a flash!)
                    DisplayScreen.MoveFormOutOfVisibleArea(frm); 

                    // Together with DoDataSourceSelection this decides when the splash is hidden.
                    frm.Shown += mainForm_Shown;

                    NSDateTime.Instance.CheckSystemTimeZone();

                    // Startup waits for keypads only on PLA, when keypads are not ignored, and
                    // either keypads are forced by setting or no mouse is connected. Every other
                    // combination goes straight to FinishStartingMainApp_Marshalled.
                    if ( AppSettingsHelper.Product == ProductCode.PLA )
                    {
                        if ( !AppSettingsHelper.IgnoreOP30 )
                        {
                            // If there is a mouse attached, continue without waiting for any OP30s. 
                            if ( AppSettingsHelper.AlwaysUseOP30 || !AppSettingsHelper.IsMouseConnected )
                            {
                                _timerWaitForKeypads = new System.Windows.Forms.Timer();
                                _timerWaitForKeypads.Interval = WAIT_FOR_KEYPAD_TIMER_INTERVAL;
                                _timerWaitForKeypads.Tick += WaitForKeypads;
                                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Looking for OP30 keypads. Current SimNet address is: "
                                                            + SimNetDllImport.ubGetSimNetAddress());
                                // The first tick arrives after 500 ms. Startup now continues from
                                // WaitForKeypads, or from a splash or keypad event.
                                _timerWaitForKeypads.Start();
                            }    
                            else
                            {
                                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Ignoring OP30's");
                                FinishStartingMainApp_Marshalled(); 
                            }    
                        }
                        else
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Ignoring OP30's");
                            FinishStartingMainApp_Marshalled(); 
                        }
                    }
                    else
                    {
                        FinishStartingMainApp_Marshalled();
                    }
                }
                catch ( Exception exception )
                {
                    // Any failure in this sequence ends the run: the shutdown is performed and
                    // ExitApp exits, or restarts if a restart was already requested.
                    ExceptionManager.Publish(exception);
                    PerformShutdown();
                    ExitApp();
                }
            }
        }

        private void SimNetMulticastEvents_BusOff(object sender, EventArgs e)
        {
            // Raised with no parameters when the bus goes off, and cleared by the bus-on handler
            // below.
            AlarmManager.Instance.RaiseAlarm("BusOff", new string[0]);
        }

        private void SimNetMulticastEvents_BusOn(object sender, EventArgs e)
        {
            AlarmManager.Instance.ClearAlarm("BusOff");
        }

        /// <summary>
        /// Reached from several paths: directly from StartMainApp_Marshalled, from
        /// ProvideUserInputDevice once a keypad is claimed, from WaitForKeypads on timeout, from
        /// the keypad-claimed event, or from the splash's continue action. It ends keypad waiting,
        /// identifies the claimed keypads, shows the main form and completes startup.
        /// </summary>
        private void FinishStartingMainApp_Marshalled()
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "FinishStartingMainApp_Marshalled()");

            try
            {
                StartUpEvents.Instance.WaitingForKeypad = false;
                if ( _keypadRequiredIsShown )
                    _Splash.HideKeypadRequired();

                // Get keypads...
                IOP30Device[] op30s = _keypadManager.GetOP30s();

                // Stop getting keypad key presses
                foreach ( IOP30Device op30 in op30s )
                {
                    // ReSharper disable once DelegateSubtraction
                    op30.KeyDown -= OnKeypadKeyDown;
                }

                frmMain frm = frmMain.Instance;
                // The keypad that last reported a key press becomes the controlling keypad. The
                // value is 0 if no key was pressed.
                frm.CurrentlyClaimedKeypadController = _keypadIDFromLastKeyDown;

                // Identify the keypads..
                SingletonApplicationContext.Invoke(new ThreadStart(IdentifyKeypads), true);

                // Show raises the form's Shown event, which sets _MainFormShown. The form is still
                // off-screen at this point.
                frm.Show();
                Application.DoEvents();

                FinishStartup();

                // With the terms screen disabled, acceptance is assumed at once, and the flow
                // continues into data-source selection.
                if ( !AppSettingsHelper.ShowTermsAndConditions )
                {
                    ConditionsOfUseAccepted();
                }

                // Starting main application...
                Program.ExitOnUnhandledException = false;
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
                PerformShutdown();
                ExitApp();
            }
        }

        /// <summary>
        /// Chooses which keypads this node uses. Keypads whose MasterId already equals this node's
        /// unique id are reused first. Only if there are none is every unclaimed keypad claimed and
        /// put in the local group. If nothing is claimed, the keypad-required screen is shown and
        /// the flow waits for user or keypad events.
        /// </summary>
        private void ProvideUserInputDevice()
        {
            bool isClaimed = false;
            try
            {
                //Get the keypads...
                IOP30Device[] op30s = _keypadManager.GetOP30s();

                StringBuilder sb = new StringBuilder();

                sb.Append("These keypads are available: \n");
                foreach ( IOP30Device op30 in op30s )
                {
                    sb.Append("SerialID: ");
                    sb.Append(_simnetKeypadManager.GetSettingFromKeypad(op30, "Nmea2000UniqueId").ToString());
                    sb.Append("; MasterID: ");
                    sb.Append(_simnetKeypadManager.GetSettingFromKeypad(op30, "MasterId").ToString());
                    sb.Append("\n");
                }
                sb.Append("My MasterID: ");
                sb.Append(PegasusInterface.Instance.Nmea2000UniqueId);
                
                TraceLogFilter.WriteLine(TraceLevel.Verbose, sb.ToString());

                // The keypad setting is unboxed as uint. If the stored value is of another type,
                // the cast throws and the outer catch leaves the keypads counted so far.
                uint pegasusUniqueId = PegasusInterface.Instance.Nmea2000UniqueId;

                // If any of the keypads has been claimed by us (eg, on hibernation) then use it..

                _claimedKeypads = new List<IOP30Device>();

                // First asses whether a keypad has already been claimed by us...
                foreach ( IOP30Device op30 in op30s )
                {
                    if ( (uint)_simnetKeypadManager.GetSettingFromKeypad(op30, "MasterId") == pegasusUniqueId )
                    {
                        isClaimed = true;
                        _claimedKeypads.Add(op30);
                        TraceLogFilter.WriteLine(TraceLevel.Verbose,
                            "Found OP30 already claimed by me: " +
                                _simnetKeypadManager.GetSettingFromKeypad(op30, "Nmea2000UniqueId"));
                    }
                }
        
                // Or assess whether there is a new one to claim by us, or otherwise...
                if ( !isClaimed )
                {
                    // The loop does not stop at the first match, so every unclaimed keypad visible
                    // now is claimed. Two free keypads both become this node's.
                    foreach ( IOP30Device op30 in op30s )
                    {
                        if ( !op30.Claimed )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose,
                                "Claiming previously unclaimed OP30: " +
                                    _simnetKeypadManager.GetSettingFromKeypad(op30, "Nmea2000UniqueId"));

                            // Claiming is done by the keypad's unique id in string form, followed
                            // by setting its group to SIMNET_GROUP_LOCAL.
                            _simnetKeypadManager.ClaimKeypad(op30.Nmea2000UniqueId.ToString());
                            _simnetKeypadManager.ApplySettingToKeypad(op30, "GroupId", SIMNET_GROUP_LOCAL.ToString());

                            isClaimed = true;
                            _claimedKeypads.Add(op30);
                        }
                    }
                }
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            if ( !isClaimed )
            {
                _keypadRequiredIsShown = true;
                StartUpEvents.Instance.WaitingForKeypad = true;

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Signalling AppMonitor that startup is complete.");
                // The monitoring process is told startup is complete before the user acts. Setting
                // the flag afterwards stops FinishStartup from signalling a second time.
                SignalAppMonitorStartupComplete();

                _appMonitorIsNotifiedOfStartupComplete = true;

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Showing Keypad Required screen.");
                _Splash.ShowKeypadRequired();
            }

            if ( isClaimed )
            {
                FinishStartingMainApp_Marshalled();
            }
        }

        /// <summary>
        /// Waits for keypads to show up on the network and then provides the user input device.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="args">unused</param>
        private void WaitForKeypads(object sender, EventArgs args)
        {
            // The keypad list is re-read on every tick, so keypads that appear late are picked up.
            IOP30Device[] op30s = _keypadManager.GetOP30s();

            //If keypads are available  (for sebsequent keypad look up....)
            if ( op30s.Length > 0 )
            {
                // Counts only ticks on which keypads are visible. For example, if the first keypad
                // appears on tick 30, the 21st tick with keypads (about tick 51) stops the timer
                // and claims.
                if ( (++_WaitForSubsequentKeypadCount) > WAIT_FOR_SUBSEQUENT_KEYPAD_LIMIT )
                {
                    _timerWaitForKeypads.Stop();
                    ProvideUserInputDevice();
                }
            }
            //No keypads available, wait for first occurance.
            else
            {
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Waiting for any keypad to show up");
                // The counter is never reset. Ticks without keypads that come after keypads first
                // appeared still count toward the 120-tick limit.
                if ( (++_waitForKeypadCount) > WAIT_FOR_KEYPAD_LIMIT ) //No keypad came online
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "*****No keypads came online, giving up now.");
                    _timerWaitForKeypads.Stop();
                    ProvideUserInputDevice();

                    // ProvideUserInputDevice sets this flag when it shows the keypad-required
                    // screen. In that case startup waits for the user, and it is finished here
                    // only if that screen was not shown.
                    if ( !_keypadRequiredIsShown )
                    {
                        FinishStartingMainApp_Marshalled();
                    }
                }
            }
        }

        /// <summary>
        /// Connects the Pegasus USB interface unless it is ignored. It follows address changes from
        /// SimNet and seeds the current address. The handler is attached before the address is
        /// read, so a change during setup is still delivered. Exceptions are only logged.
        /// </summary>
        internal static void SetUpOP30()
        {
            try
            {
                if ( !AppSettingsHelper.IgnorePegasus )
                {
                    TraceLogFilter.WriteLine("Starting Pegasus USB Connect");
                    PegasusInterface.Instance.UsbConnect();
                    TraceLogFilter.WriteLine("Finished Pegasus USB Connect");
                }
                else
                {
                    TraceLogFilter.WriteLine("Ignoring Pegasus USB Connect");
                }

                SimnetMulticastEvents.AddressChanged += SimnetMulticastEvents_AddressChanged;
                if ( !AppSettingsHelper.IgnorePegasus )
                {
                    // Read it from Simnet first.
                    PegasusInterface.Instance.Nmea2000Address = SimNetDllImport.ubGetSimNetAddress();
                }
            }
            catch ( Exception e )
            {
                TraceLogFilter.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Static handler that copies each new bus address to the Pegasus interface, unless the
        /// interface is ignored.
        /// </summary>
        private static void SimnetMulticastEvents_AddressChanged(byte simnetAddress)
        {
            try
            {
                if ( !AppSettingsHelper.IgnorePegasus )
                {
                    PegasusInterface.Instance.Nmea2000Address = simnetAddress;
                }
            }
            catch ( Exception e )
            {
                TraceLogFilter.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Creates the NSImage and NSUpgrade directories and shares if they do not already exist.
        /// Shares already set up in the OS are recognized and simply ignored.
        /// </summary>
        private void CreateDirectoriesAndShares()
        {
            bool nsImage = false;
            bool nsUpgrade = false;

            // Share names are compared ignoring case, so an existing "nsimage" share counts as
            // present.
            foreach ( Share share in ShareCollection.LocalShares )
            {
                if ( String.Compare(share.NetName, "NSImage", true) == 0 )
                {
                    nsImage = true;
                }
                if ( String.Compare(share.NetName, "NSUpgrade", true) == 0 )
                {
                    nsUpgrade = true;
                }
            }

            // Both directories are created on every start if missing, independent of whether the
            // shares exist.
            if ( !Directory.Exists(@"D:\NSImage") )
            {
                Directory.CreateDirectory(@"D:\NSImage");
            }

            if ( !Directory.Exists(@"D:\NSUpgrade") )
            {
                Directory.CreateDirectory(@"D:\NSUpgrade");
            }

            // net.exe runs in a hidden window, and the call blocks until net.exe finishes. Its
            // exit code is not examined.
            if ( !nsImage )
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = Path.Combine(Environment.SystemDirectory, "net.exe");
                startInfo.Arguments = @"share NSImage=D:\NSImage";
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                Process p = Process.Start(startInfo);
                p.WaitForExit();
                p.Dispose();
            }

            if ( !nsUpgrade )
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = Path.Combine(Environment.SystemDirectory, "net.exe");
                startInfo.Arguments = @"share NSUpgrade=D:\NSUpgrade";
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                Process p = Process.Start(startInfo);
                p.WaitForExit();
                p.Dispose();
            }
        }
        
        /// <summary>
        /// Last stage of visible startup. It re-evaluates the alarm UI, creates the removable-drive
        /// helper, starts node status notification, signals the monitoring process once and shows
        /// the terms screen if configured.
        /// </summary>
        private void FinishStartup()
        {
            try
            {
                HandleAlarmGuiAvailability();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
            
            InitializeRemotableDriveHelper();
            
            // Query initial status (optional)
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Starting NodeStatusNotifier");
            NodeStatusNotifier.Instance.Start();
            Application.DoEvents();

            // Notify AppMonitor that startup has been completed
            SignalAppMonitorStartupComplete();
            _appMonitorIsNotifiedOfStartupComplete = true;

            // Show Terms and conditions...
            if ( AppSettingsHelper.ShowTermsAndConditions )
            {
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Showing terms and conditions screen");
                ShowTermsAndConditions_OnGUI();
                Application.DoEvents();
            }

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Navsuite Startup Completed");
        }
        
        /// <summary>
        /// Sets the named event given by the StartupCompletedEventName setting, which another
        /// process can wait on. The constructor opens an existing event of that name or creates it.
        /// AutoReset releases one waiter per Set. Any failure is ignored, so startup never stops
        /// here.
        /// </summary>
        private void SignalAppMonitorStartupComplete()
        {
            if ( !_appMonitorIsNotifiedOfStartupComplete )
            {
                try
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Tell AppMonitor that startup is complete");
                    EventWaitHandle handle = new EventWaitHandle(
                        false,
                        EventResetMode.AutoReset,
                        ConfigurationManager.AppSettings["StartupCompletedEventName"]);
                    handle.Set();
                    handle.Close();
                    handle = null;
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Handles the main form's Shown event. Whichever of this and DoDataSourceSelection comes
        /// second hides the splash.
        /// </summary>
        private void mainForm_Shown(object sender, EventArgs e)
        {
            _MainFormShown = true;

            HideSplashIfMainFormShownAndVisible();
        }

        /// <summary>
        /// Hides the splash only when the form has both been shown and been moved into view, and
        /// the splash still exists. It then shows the master status dialog if the last recorded
        /// master status calls for it.
        /// </summary>
        private void HideSplashIfMainFormShownAndVisible()
        {
            if ( _MainFormMadeVisible && _MainFormShown && _Splash != null )
            {
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Hiding splash screen");
                _Splash.HideSplash();

                // Show the MasterStatusDialog if necessary...
                MasterStatusChangedEventArgs argsLastMasterStatusChanged = NodeStatusRegister.Instance.LastMasterStatusChangedEventArgs;
                MasterStatusDialog.ShowMasterStatusDialogIfNecessary(argsLastMasterStatusChanged, frmMain.Instance.PaneContentManager);

                Application.DoEvents();
            }
        }

        /// <summary>
        /// Runs before the master changes. If the previous master has a valid status entry, the
        /// local data cache server singleton is shut down, navigation data updates are flushed and
        /// disabled, and data is copied from the new master. The first two steps fail
        /// independently; a failed copy is published by the outer catch.
        /// </summary>
        void _MasterAvailabilityHandler_BeforeMasterNodeChanged(string masterNodeName, string previousMasterNodeName)
        {
            try
            {
                IDictionary nodeStatusTable = NodeStatusRegister.Instance.GetNodeStatusTable();
                NodeStatusRegisterEntry nodeStatus = (nodeStatusTable[previousMasterNodeName] as NodeStatusRegisterEntry);

                if ( (nodeStatus != null) && nodeStatus.IsValid )
                {
                    try
                    {
                        DataCacheServerSingleton.Instance.Shutdown();
                    }
                    catch ( Exception exception )
                    {
                        ExceptionManager.Publish(exception);
                    }

                    try
                    {
                        DataCacheServerFacade.ExecuteCommand(new FlushAndDisableNavigationDataUpdates(), true);
                    }
                    catch ( Exception exception )
                    {
                        ExceptionManager.Publish(exception);
                    }

                    DataCacheServerFacade.ExecuteCommand(new CopyDataFromMasterCommand(true, true, false, masterNodeName), true);
                }
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
        }

        /// <summary>
        /// Each master status change re-evaluates the master status dialog from the register's last
        /// recorded change rather than from the arguments passed in.
        /// </summary>
        void _MasterAvailabilityHandler_AfterMasterStatusChanged(MasterStatusFlags masterStatusFlags, MasterStatusFlags previousMasterStatusFlags, IDictionary nodeStatusRegister)
        {
            try
            {
                // Show the MasterStatusDialog if necessary...
                MasterStatusChangedEventArgs argsLastMasterStatusChanged = NodeStatusRegister.Instance.LastMasterStatusChangedEventArgs;
                MasterStatusDialog.ShowMasterStatusDialogIfNecessary(argsLastMasterStatusChanged, frmMain.Instance.PaneContentManager);
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
        }

        /// <summary>
        /// After the master status dialog closes, the current page is redisplayed without
        /// suspending the chart handlers, and the alarm UI is re-evaluated.
        /// </summary>
        private void MasterStatusDialog_MasterStatusDialogClosed(object sender, EventArgs e)
        {
            try
            {
                // Load the initial page now
                RedisplayCurrentPage(false, null);
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            try
            {
                HandleAlarmGuiAvailability();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////
        // Catch the key press from the keypad so that it take notes of the device being used for
        // interfacing with Navsuite.
        ////////////////////////////////////////////////////////////////////////////////////////////////
        private void OnKeypadKeyDown(object sender, OP30KeyPressEventArgs args)
        {
            // The sender is assumed to be the keypad device that raised the press.
            _keypadIDFromLastKeyDown = ((IOP30Device)sender).Nmea2000UniqueId;
        }

        /// <summary>
        /// Raised by the keypad manager. The work is marshalled to the GUI thread because it drives
        /// the splash and the main form.
        /// </summary>
        private void OnDataSourceSelectionCompleted(object sender, EventArgs args)
        {
            SingletonApplicationContext.Invoke(new ThreadStart(OnDataSourceSelectionCompleted_OnGUI));
        }

        private void OnDataSourceSelectionCompleted_OnGUI()
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "OnDataSourceSelectionCompleted event. TACAccepted: " + _TACAccepted.ToString());

            // Before the conditions are accepted nothing happens, because ConditionsOfUseAccepted
            // runs data-source selection itself or shows the needed screen.
            if ( _TACAccepted )
            {
                DoDataSourceSelection();
            }

            return;
        }

        /// <summary>
        /// Only the master publishes the chart result. Clients react to it in
        /// HandleMasterChartHandlerInitializedEventArgs.
        /// </summary>
        private void ChartHandler_InitializeFailed(object sender, EventArgs e)
        {
            // Publish only if master
            if ( NodeConfigHelper.Instance.IsMaster )
            {
                EventMediatorFacade.Publish(new MasterChartHandlerInitializedEventArgs(false));
            }
        }

        private void ChartHandler_InitializeSucceeded(object sender, EventArgs e)
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "## ChartHandler Init");

            // Publish only if master
            if ( NodeConfigHelper.Instance.IsMaster )
            {
                TraceLogFilter.Default.WriteLine(TraceLevel.Info, "## ChartHandler Init on Master");

                // A database update flagged on Instance is announced once, as
                // EndChartDatabaseUpdate, and the flag is cleared before publishing.
                if ( Instance.DatabaseUpdated )
                {
                    TraceLogFilter.Default.WriteLine(TraceLevel.Info, "## ChartHandler (DatabaseUpdated)");
                        
                    Instance.DatabaseUpdated = false;

                    EventMediatorFacade.Publish(
                        new ApplicationManagementEventArgs(
                            AppManagementEvent.EndChartDatabaseUpdate, 
                            Environment.MachineName));

                    TraceLogFilter.Default.WriteLine(TraceLevel.Info, "## Published EndChartDatabaseUpdate");
                }

                EventMediatorFacade.Publish(new MasterChartHandlerInitializedEventArgs(true));
            }
        }

        [EventHandler(typeof(MasterChartHandlerInitializedEventArgs), true)]
        private void HandleMasterChartHandlerInitializedEventArgs(bool succeeded)
        {
            try
            {
                // Only clients act. After a successful master chart start they redisplay the page,
                // if it shows a chart or a two-view chart pane, so the pane is redrawn.
                if ( !NodeConfigHelper.Instance.IsMaster )
                {
                    if ( succeeded )
                    {
                        PaneContentManager paneContentManager = frmMain.Instance.PaneContentManager;
                        ApplicationType[] appTypes = {ApplicationType.Chart, ApplicationType.Charts2Views};

                        bool mapPaneVisible = (paneContentManager.FindPanes(appTypes).Length != 0); // If it contains a chart...

                        if ( mapPaneVisible )
                        {
                            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "## Redisplay charts");

                            // Refresh the current pane (otherwise it may remain black while the chart loads)
                            paneContentManager.RedisplayCurrentPage();
                        }
                    }
                }
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
        }
        private void RenewIPAddresses()
        {
            try
            {
                // Calls the WMI static method RenewDHCPLeaseAll on
                // Win32_NetworkAdapterConfiguration, which renews DHCP leases on all adapters.
                // Failures are published.
                ManagementClass mc = new ManagementClass("root\\CIMV2", "Win32_NetworkAdapterConfiguration", null);
                mc.InvokeMethod("RenewDHCPLeaseAll", null, null);
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
        }

        private void theMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Thread monitoring is stopped as soon as closing starts, before the Closed handler
            // runs the shutdown.
            ThreadMonitor.StopThreadMonitor();
        }
        private void NetworkChange_NetworkAvailabilityChanged(
            object sender, NetworkAvailabilityEventArgs e)
        {
            // A network change suspends and redisplays the chart system and re-evaluates the alarm
            // UI on the GUI thread.
            EventHandler handler = delegate
            {
                RedisplayCurrentPage(true, null);
                HandleAlarmGuiAvailability();
            };
            
            SingletonApplicationContext.Invoke(handler, true);
        }

        private void _MasterAvailabilityHandler_MasterStartingLocally(object sender, EventArgs e)
        {
            SingletonApplicationContext.Invoke(new ThreadStart(HandleMasterStartingLocally_OnGui), true);
        }

        private void _MasterAvailabilityHandler_MasterAvailable(object sender, EventArgs e)
        {
            // A master does not react to its own availability. Only clients refresh their proxies
            // and handlers.
            if ( !NodeConfigHelper.Instance.IsMaster )
            {
                SingletonApplicationContext.Invoke(new ThreadStart(HandleMasterAvailable_OnGui), true);
            }
        }

        private void _MasterAvailabilityHandler_MasterUnavailable(object sender, EventArgs e)
        {
            SingletonApplicationContext.Invoke(new ThreadStart(HandleMasterUnavailable_OnGui), true);
        }

        /// <summary>
        /// Waits until no claimed keypad reports itself dirty, then identifies the keypads. Each
        /// pass sleeps 10 ms on the thread running this method. After DIRTY_THRESHOLD passes the
        /// wait stops, and identification is skipped while any keypad is still dirty.
        /// </summary>
        private void IdentifyKeypads()
        {
            if ( AppSettingsHelper.IgnoreOP30 )
                return;

            bool dirty   = true;

            if ( _claimedKeypads.Count > 0 )
            {
                _dirtyCount = 0;
                while ( dirty )
                {
                    dirty = false;
                    foreach ( IOP30Device op30 in _claimedKeypads )
                    {
                        if ( op30.IsDirty )
                        {
                            dirty = true;
                        }
                    }
                    // The counter is checked after each scan. On pass 501 the loop breaks with
                    // dirty still true, so the identify call below does not run.
                    if ( (++_dirtyCount) > DIRTY_THRESHOLD )
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Error, "Keypad dirty threshold exceeded!");
                        break;
                    }
                    Thread.Sleep(10); // Sleep = 0 may result in busy loop.
                }

                if ( !dirty )
                    SimnetKeypadManager.Instance.IdentifyKeypads(_claimedKeypads);
            }
        }

        /// <summary>
        /// Turns this node into the active master. It restarts the chart service, starts the three
        /// remoting servers, runs PerformMasterStartup, initialises client channels, tells each
        /// listed handler, and refreshes all data sets. Each stage has its own try, so a failure in
        /// one does not stop the later stages.
        /// </summary>
        public void HandleMasterStartingLocally_OnGui()
        {
            CmapServiceHelper.Restart();

            try
            {
                DataCacheServer.DataCacheServer.Start();
                ModelServer.ModelServer.Start();
                RadarServer.RadarServer.Start();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            try
            {
                PerformMasterStartup();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            try
            {
                ClientChannelHandler clientChannelHandler = ClientChannelHandler.Instance;
                if ( !clientChannelHandler.Initialized )
                {
                    clientChannelHandler.Initialize();
                }
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            // These 18 handlers are told in this order, with DoEvents after each to keep the UI
            // responsive. AISHandler, NMEA2000DataPacketHandler and UIModeHandler, although
            // initialised at startup, are not in this list.
            IMasterAvailabilityHandler[] masterAvailabilityHandlers =
                {
                    SharedModuleManager.LeaseHandler,
                    SharedModuleManager.UserObjectHandler,
                    SharedModuleManager.AnchorHandler,
                    SharedModuleManager.RouteHandler, 
                    SharedModuleManager.TrackHandler,
                    SharedModuleManager.ChartHandler,
                    SharedModuleManager.TidesHandler,
                    SharedModuleManager.Chart3DHandler,
                    SharedModuleManager.VoyageHandler,
                    NRadarServer.Instance,
                    SharedModuleManager.RadarSpokeHandler,
                    SharedModuleManager.RadarHandler,
                    SharedModuleManager.SounderHandler,
                    SharedModuleManager.RadarTargetHandler,
                    SharedModuleManager.VesselSpecHandler,
                    SharedModuleManager.NavSettingsHandler,
                    SharedModuleManager.SelectionHandler,
                    SharedModuleManager.UserNamedDevicesHandler
                };

            foreach ( IMasterAvailabilityHandler masterAvailabilityHandler in masterAvailabilityHandlers )
            {
                try
                {
                    masterAvailabilityHandler.HandleMasterStartingLocally();
                    Application.DoEvents();
                }
                catch ( Exception exception )
                {
                    ExceptionManager.Publish(exception);
                }
            }

            // We can't assume that the data just changed, as some of the handlers may not have been initialised yet (using masterAvailabilityHandler.HandleMasterStartingLocally();)
            // Because of this - just assume that all of the data sets need to be refreshed (after the above, so that they don't get special initialisation)...
            try
            {
                DataCache.Instance.RefreshAllDataSets();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
        }

        /// <summary>
        /// Delegate to be invoked when master is available via network, however does not have to be locally. 
        /// Republishes needed events.
        /// </summary>
        public void HandleMasterAvailable_OnGui()
        {
            try
            {
                // The facades are told to refresh their proxies so that calls go to the master
                // that has become available.
                DataCacheServerFacade.RefreshProxy();
                ModelServerFacade.RefreshProxy();
                RadarServerFacade.RefreshProxy();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            // We can't assume that the data just changed, as some of the handlers may not have been initialised yet.
            // Because of this - just assume that all of the data sets need to be refreshed...
            try
            {
                DataCache.Instance.RefreshAllDataSets();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            try
            {
                ClientChannelHandler clientChannelHandler = ClientChannelHandler.Instance;
                if ( !clientChannelHandler.Initialized )
                {
                    clientChannelHandler.Initialize();
                }
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            // The same 18 handlers, in the same order as when the master starts locally, but
            // without DoEvents between calls.
            IMasterAvailabilityHandler[] masterAvailabilityHandlers =
                {
                    SharedModuleManager.LeaseHandler,
                    SharedModuleManager.UserObjectHandler,
                    SharedModuleManager.AnchorHandler,
                    SharedModuleManager.RouteHandler, 
                    SharedModuleManager.TrackHandler,
                    SharedModuleManager.ChartHandler,
                    SharedModuleManager.TidesHandler,
                    SharedModuleManager.Chart3DHandler,
                    SharedModuleManager.VoyageHandler,
                    NRadarServer.Instance,
                    SharedModuleManager.RadarSpokeHandler,
                    SharedModuleManager.RadarHandler,
                    SharedModuleManager.SounderHandler,
                    SharedModuleManager.RadarTargetHandler,
                    SharedModuleManager.VesselSpecHandler,
                    SharedModuleManager.NavSettingsHandler,
                    SharedModuleManager.SelectionHandler,
                    SharedModuleManager.UserNamedDevicesHandler
                };

            foreach ( IMasterAvailabilityHandler masterAvailabilityHandler in masterAvailabilityHandlers )
            {
                try
                {
                    masterAvailabilityHandler.HandleMasterAvailable();
                }
                catch ( Exception exception )
                {
                    ExceptionManager.Publish(exception);
                }
            }

            try
            {
                RedisplayCurrentPage(true, null);
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            try
            {
                HandleAlarmGuiAvailability();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }
        }

        public void HandleMasterUnavailable_OnGui()
        {
            try
            {
                // Stops the remoting servers hosted here, and then invalidates the proxies that
                // point at the master.
                DataCacheServer.DataCacheServer.Stop();
                ModelServer.ModelServer.Stop();
                RadarServer.RadarServer.Stop();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            try
            {
                RadarServerFacade.InvalidateProxy();
                DataCacheServerFacade.InvalidateProxy();
                ModelServerFacade.InvalidateProxy();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            try
            {
                RedisplayCurrentPage(true, null);
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            try
            {
                HandleAlarmGuiAvailability();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            try
            {
                PerformMasterShutdown();
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            // The same 18 handlers as on availability, in a different order: the chart handlers
            // come first and LeaseHandler comes near the end.
            IMasterAvailabilityHandler[] masterAvailabilityHandlers =
                {
                    SharedModuleManager.Chart3DHandler,
                    SharedModuleManager.TidesHandler,
                    SharedModuleManager.ChartHandler,
                    SharedModuleManager.SelectionHandler,
                    SharedModuleManager.RadarHandler,
                    SharedModuleManager.SounderHandler,
                    SharedModuleManager.RadarTargetHandler,
                    SharedModuleManager.RadarSpokeHandler,
                    NRadarServer.Instance,
                    SharedModuleManager.VoyageHandler,
                    SharedModuleManager.RouteHandler,
                    SharedModuleManager.AnchorHandler,
                    SharedModuleManager.UserObjectHandler,
                    SharedModuleManager.TrackHandler,
                    SharedModuleManager.VesselSpecHandler,
                    SharedModuleManager.NavSettingsHandler,
                    SharedModuleManager.LeaseHandler,
                    SharedModuleManager.UserNamedDevicesHandler
                };

            foreach ( IMasterAvailabilityHandler masterAvailabilityHandler in masterAvailabilityHandlers )
            {
                try
                {
                    masterAvailabilityHandler.HandleMasterUnavailable();
                }
                catch ( Exception exception )
                {
                    ExceptionManager.Publish(exception);
                }
            }
        }

        /// <summary>
        /// A null array redisplays unconditionally. Otherwise the page is redisplayed only when it
        /// contains a pane of one of the listed types. For example, passing AxisCamera redisplays
        /// only a page that shows a camera pane.
        /// </summary>
        private void RedisplayCurrentPage(ApplicationType[] appTypes)
        {
            PaneContentManager paneContentManager = frmMain.Instance.PaneContentManager;
            if ( (appTypes == null) || (paneContentManager.FindPanes(appTypes).Length != 0) )
            {
                TraceLogFilter.Default.WriteLine(TraceLevel.Info, "## Redisplay charts (app type)");

                paneContentManager.RedisplayCurrentPage();
            }
        }

        /// <summary>
        /// Media server changes refresh only pages showing a chart, plotter, 3D or main navigation
        /// pane, without suspending the chart handlers.
        /// </summary>
        [EventHandler(typeof(MediaServerAvailabilityChangedEventArgs), true)]
        private void HandleMediaServerAvailabilityChangedEventArgs(MediaServerAvailabilityChangedEventArgs args)
        {
            RedisplayCurrentPage(
                    new ApplicationType[]
                        {
                            ApplicationType.Chart, 
                            ApplicationType.Plotter,
                            ApplicationType.Main3D,
                            ApplicationType.NavigationMain
                        });
        }

        [EventHandler(typeof(AxisCameraAddedEventArgs), true)]
        private void HandleAxisCameraAddedEventArgs(AxisCameraAddedEventArgs args)
        {
            RedisplayCurrentPage(new ApplicationType[] { ApplicationType.AxisCamera });
        }

        [EventHandler(typeof(AxisCameraRemovedEventArgs), true)]
        private void HandleAxisCameraRemovedEventArgs(AxisCameraRemovedEventArgs args)
        {
            RedisplayCurrentPage(new ApplicationType[] { ApplicationType.AxisCamera });
        }

        [EventHandler(typeof(RereadChartKeyRequestedEventArgs), true)]
        private void HandleRereadChartKeyRequestedEventArgs(RereadChartKeyRequestedEventArgs args)
        {
            // Only the master acts on a chart key re-read. It suspends the chart handlers and
            // redisplays pages that show charts.
            if ( NodeConfigHelper.Instance.IsMaster )
            {
                RedisplayCurrentPage(true, new ApplicationType[] { ApplicationType.Chart, ApplicationType.Charts2Views});
            }
        }
        
        /// <summary>
        /// With the alarm manager switched off this does nothing. Otherwise the alarm UI is
        /// initialised when the network is available and the node is online, and shut down in every
        /// other case.
        /// </summary>
        public void HandleAlarmGuiAvailability()
        {
            if ( !AppSettingsHelper.AlarmManagerOn )
            {
                return;
            }

            if ( NetworkAvailabilityHandler.Instance.IsNetworkAvailable && NodeStatusRegister.Instance.Online)
            {
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Initializing AlarmUIController");
                frmMain.Instance.InitialiseAlarmUIController();
            }
            else
            {
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down AlarmUIController");
                frmMain.Instance.ShutdownAlarmUIController();
            }
        }

        /// <summary>
        /// When recycling is requested, the chart, tides and 3D chart handlers are suspended before
        /// the page is redisplayed.
        /// </summary>
        public void RedisplayCurrentPage(bool recycleChartSystem, ApplicationType[] appTypes)
        {
            if ( recycleChartSystem )
            {
                SharedModuleManager.ChartHandler.Suspend();
                SharedModuleManager.TidesHandler.Suspend();
                SharedModuleManager.Chart3DHandler.Suspend();
            }

            RedisplayCurrentPage(appTypes);
        }

        /// <summary>
        /// Runs the master-only setup at most once per master period. It is guarded by
        /// ReadyToActAsMaster, which is set only at the end, and undone by PerformMasterShutdown.
        /// </summary>
        private void PerformMasterStartup()
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Starting master startup");

            NodeStatusRegister nsr = NodeStatusRegister.Instance;

            if ( !nsr.ReadyToActAsMaster )
            {
                // Set before the work, so that PerformMasterShutdown also cleans up after a setup
                // that threw partway through.
                _AttemptedToStartAsMaster = true;

                // Carrying out startup tasks specific to the master...

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Starting VNIB");
                HardwareServiceHelper.StartVnibServices();
                Application.DoEvents();

                // Set up the NavDevices...
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Setting up NavDevices");
                NavDevices.Setup();

                // Perform initial load of the logical databases...
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Instantiating NavSpace.RouteFactory");
                // The route, track and user-object factories share NavSpace.Proxy and are assigned
                // before the libraries load through them.
                NavSpace.RouteFactory = new DefaultRouteFactory(NavSpace.Proxy);
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Instantiating NavSpace.TrackFactory");
                NavSpace.TrackFactory = new DefaultTrackFactory(NavSpace.Proxy);
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Instantiating NavSpace.TrackFilterFactory");
                NavSpace.TrackFilterFactory = new DefaultTrackFilterFactory();
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Instantiating NavSpace.UserObjectManager");
                NavSpace.UserObjectManager = new UserObjectManager(NavSpace.Proxy);

                // These handlers are added on every entry into this block and are never removed in
                // this class. A stop-and-start cycle as master therefore adds them again.
                DatabaseServer.DataRecovery.RestoringBackup += HandleRestoringBackup;
                DatabaseServer.DataRecovery.RestoreBackupFailed += HandleRestoreBackupFailed;
                
                try
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Loading RouteLib");
                    // A failed route or track load is published, and the node still becomes ready
                    // to act as master.
                    NavSpace.RouteLib.Load(NavSpace.RouteFactory);

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Loading TrackLib");
                    NavSpace.TrackLib.Load(NavSpace.TrackFactory);
                }
                catch ( Exception exception )
                {
                    ExceptionManager.Publish(exception);
                }

                if ( AppSettingsHelper.AlarmManagerOn )
                {
                    try
                    {
                        AlarmManager manager = AlarmManager.Instance;

                        TraceLogFilter.WriteLine(TraceLevel.Verbose, "Starting AlarmManager");
                        manager.Start();
                    }
                    catch ( Exception exception )
                    {
                        ExceptionManager.Publish(exception);
                    }
                }

                nsr.ReadyToActAsMaster = true;

                // A marker left by a master-driven restart makes this master delete it and tell
                // the other nodes to restart the application.
                if ( _RestartClientsMarkerFile.Exists )
                {
                    try
                    {
                        _RestartClientsMarkerFile.Delete();
                        TraceLogFilter.WriteLine(TraceLevel.Verbose, "Restarting clients");
                        PublishableEventArgs e = new ShutdownNodesEventArgs(NodeTypesToShutdown.OtherNodes, ShutdownType.Restart);
                        EventMediatorFacade.Publish(e);
                    }
                    catch ( Exception exception )
                    {
                        ExceptionManager.Publish(exception);
                    }
                }
            }

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Finished master startup");
        }

        private static void HandleRestoringBackup(object sender, RestoreBackupEventArgs args)
        {
            // Only a routes restore stops route and user-object flushing and blocks track
            // commands.
            if ( args.DataType == DataType.Routes )
            {
                NavSpace.RouteLib.FlushEnabled = false;
                NavSpace.UserObjectManager.FlushEnabled = false;
                TrackLib.DisableTrackCommands = true;
            }
        }

        private static void HandleRestoreBackupFailed(object sender, RestoreBackupEventArgs args)
        {
        }

        private void PerformMasterShutdown()
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Starting master shutdown");

            NodeStatusRegister nsr = NodeStatusRegister.Instance;

            // Only the work that PerformMasterStartup did is undone here. The remoting servers are
            // stopped by the caller.
            if ( _AttemptedToStartAsMaster )
            {
                // Carrying out shutdown tasks specific to the master...
                nsr.ReadyToActAsMaster = false;

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Stopping VNIB");
                HardwareServiceHelper.StopVnibServices();

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down NavDevices");
                NavDevices.Shutdown();

                // Release logical database...
                NavSpace.RouteFactory = null;
                NavSpace.TrackFactory = null;
                NavSpace.TrackFilterFactory = null;
                NavSpace.UserObjectManager = null;

                if ( AppSettingsHelper.AlarmManagerOn )
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down AlarmManager");
                    AlarmManager.Instance.Shutdown();
                }

                _AttemptedToStartAsMaster = false;
            }

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Finished master shutdown");
        }

        private void _MasterAvailabilityHandler_AfterMasterNodeChanged(string masterNodeName, string previousMasterNodeName)
        {
            // On the node that is now master, the restart marker is written before the application
            // restart. After the restart PerformMasterStartup finds the marker and restarts the
            // other nodes.
            if ( NodeConfigHelper.Instance.IsMaster )
            {
                _RestartClientsMarkerFile.Create();
                AppRestarter.Instance.RequestApplicationRestart(true);
            }
        }

        private void InitializeRemotableDriveHelper()
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "InitializeRemotableDriveHelper thread started");
            
            try
            {
                // Reading Instance creates the helper on the calling thread, and any failure is
                // published.
                RemovableDriveHelper dummy = RemovableDriveHelper.Instance;
            }
            catch ( Exception exception )
            {
                ExceptionManager.Publish(exception);
            }

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "InitializeRemotableDriveHelper thread finished");
        }

        // NOTE: there is also a routine a similar kill method in ChannelManager.
        private bool KillOtherInstances()
        {
            // Kills every process with this process's name, and its ".vshost" variant, except the
            // current one. For example, "NavSuite.vshost" becomes "NavSuite", so both "NavSuite"
            // and "NavSuite.vshost" processes are targeted. It returns false if any process does
            // not exit within 5 s, or if an exception occurs.
            Process    currentProcess  = Process.GetCurrentProcess();
            string     procName        = currentProcess.ProcessName;
            string     filteredProcName = procName.Replace(".vshost", "");
            int        processId       = currentProcess.Id;
            bool       killedAll       = true;

            Process[] processes = Process.GetProcessesByName(filteredProcName);
            Process[] vshostProcesses = Process.GetProcessesByName(filteredProcName + ".vshost");
            
            try
            {
                foreach ( Process process in processes )
                {
                    if ( process.Id != processId )
                    {
                        if ( !KillProcess(process, 5000) )
                        {
                            killedAll = false;
                        }
                    }
                }

                foreach ( Process process in vshostProcesses )
                {
                    if ( process.Id != processId )
                    {
                        if ( !KillProcess(process, 5000) )
                        {
                            killedAll = false;
                        }
                    }
                }
            }
            catch
            {
                // ReSharper disable once RedundantJumpStatement
                return false;
            }

            return killedAll;
        }

        private static bool KillProcess(Process process, int timeoutInMilliseconds)
        {
            // A process that has already exited counts as killed. Otherwise it has 5000 ms, the
            // value passed in, to exit after Kill, and an exception such as access denied returns
            // false.
            if ( !process.HasExited )
            {
                try
                {
                    process.Kill();

                    if ( process.WaitForExit(timeoutInMilliseconds) )
                    {
                        process.Close();
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Marshalled wrapper. FinishStartup calls the _OnGUI variant directly because it already
        /// runs on the GUI thread.
        /// </summary>
        private void ShowTermsAndConditions()
        {
            SingletonApplicationContext.Invoke(new ThreadStart(ShowTermsAndConditions_OnGUI));
        }

        private void ShowTermsAndConditions_OnGUI()
        {
            try
            {
                if ( _Splash != null )
                {
                    _Splash.ShowTermsAndConditions();
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch ( Exception )
            {
            }
        }
        private void theMainForm_Closed(object sender, EventArgs e)
        {
            // Closing the main form is the normal way a run ends, and PowerDown relies on it. The
            // full shutdown runs first, and then ExitApp exits or restarts.
            PerformShutdown();

            try
            {
                ExitApp();
            }
            catch { }
        }

        /// <summary>
        /// Handles the shutdown being hung by requesting a restart once the ApplicationShutdownTimeout has elapsed
        /// </summary>
        /// <param name="state">Not used</param>
        private void HandleShutdownTimeout(object state)
        {
            _ShutdownTimeoutTimer.Dispose();

            TraceLogFilter.WriteLine(TraceLevel.Error, "Shutdown timer timed out");

            // Passing false asks AppRestarter to restart without Application.Restart, because the
            // shutdown did not finish.
            AppRestarter.Instance.RequestApplicationRestart(false); // If shutdown has timed out, it's not safe to restart using Application.Restart()...
        }

        /// <summary>
        /// Tears down everything in a fixed order under the type lock. It publishes that shutdown
        /// has started, syncs time, arms an optional watchdog, closes dialogs, stops the remoting
        /// servers and listeners, shuts down the shared handlers and frees sockets. Most steps
        /// swallow their own exceptions, so one failure does not stop the rest, and the duration is
        /// logged at the end.
        /// </summary>
        internal void PerformShutdown()
        {
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Starting shutdown");

            // The master status is captured before the teardown changes state, and it decides
            // later whether the alarm manager is shut down.
            bool masterStarted = NodeConfigHelper.Instance.IsMaster;
            
            // Set back to true for the shutdown. FinishStartingMainApp_Marshalled had set it to
            // false for the normal run.
            Program.ExitOnUnhandledException = true;

            Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;

            DateTime shutdownHiResStart = DateTime.Now;
            
            //Stop everything first
            lock ( typeof(NavSuiteStartup) )
            {
                // Tell all local processes that we're shutting down
                EventMediatorFacade.Publish(new ShutdownStartedEventArgs());

                // Force time sync (on closure)
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Performing time synchronization");

                if ( NSDateTime.Instance != null )
                {
                    NSDateTime.Instance.Sync();
                }

                // Shutdown timeout is set in the config file
                int shutdownTimeout = -1;
                // Commas are removed so that "120,000" parses as 120000 milliseconds. Text that
                // still does not parse leaves 0, and no watchdog is armed.
                int.TryParse(
                    ConfigurationManager.AppSettings["ApplicationShutdownTimeout"].Replace(",", ""),
                    out shutdownTimeout);

                // Don't allow time-out if there is a managing application!
                if ( !Debugger.IsAttached && 
                    (shutdownTimeout > 0) && 
                    (AppRestarter.Instance.AppMonitorProcess == null) )
                {
                    // Armed only without a debugger, with a positive timeout and with no
                    // monitoring process attached. Timeout.Infinite as the period makes it fire
                    // once.
                    _ShutdownTimeoutTimer = new System.Threading.Timer(HandleShutdownTimeout);

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Starting shutdown timeout timer");
                    _ShutdownTimeoutTimer.Change(shutdownTimeout, Timeout.Infinite);
                }

                Application.RemoveMessageFilter(_NavsuiteMessageFilter);

                NamedEventHandler.Instance.Shutdown();

                // Master transition events are detached first, so no availability change can start
                // master work while the node is being torn down.
                _MasterAvailabilityHandler.AfterMasterStatusChanged -= 
                    _MasterAvailabilityHandler_AfterMasterStatusChanged;
                _MasterAvailabilityHandler.MasterAvailable          -= _MasterAvailabilityHandler_MasterAvailable;
                _MasterAvailabilityHandler.MasterStartingLocally    -= _MasterAvailabilityHandler_MasterStartingLocally;
                _MasterAvailabilityHandler.MasterUnavailable        -= _MasterAvailabilityHandler_MasterUnavailable;
                _MasterAvailabilityHandler.AfterMasterNodeSet       -= 
                    _MasterAvailabilityHandler_AfterMasterNodeChanged;

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the MasterAvailabilityHandler");
                _MasterAvailabilityHandler.Shutdown();

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the NetworkAvailabilityHandler");
                NetworkAvailabilityHandler.Instance.Shutdown();
                
                // Close all open dialogs first...

                // Leave off the main form and splash screen - close those later..
                Type[] specialFormTypes = { typeof(frmMain), typeof(SplashScreen) };

                // Close all forms...
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Closing forms");
                
                // The forms are collected into a separate list, because closing a form changes
                // Application.OpenForms and would break the enumeration.
                ArrayList nonSpecialForms = new ArrayList();
                foreach ( Form form in Application.OpenForms )
                {
                    // The types are matched exactly, so only the main form and the splash are left
                    // open for later handling.
                    if ( Array.IndexOf(specialFormTypes, form.GetType()) == -1 )
                    {
                        nonSpecialForms.Add(form);
                    }
                }

                foreach ( Form form in nonSpecialForms )
                {
                    form.Close();
                    form.Dispose();
                }

                // Close the main form...
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Hiding main form");
                frmMain mainForm = frmMain.Instance;

                // Hide the main form if it is visible...
                mainForm.Hide();

                // Release the cursor...
                Cursor.Current = Cursors.Arrow;

                // Disconnect the event mediator...
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Disconnecting EventMediator");
                // Publishing and subscribing are blocked after ShutdownStartedEventArgs has gone
                // out, so handlers run during teardown cannot start new mediator traffic.
                EventMediatorFacade.AllowPublish = false;
                EventMediatorFacade.AllowSubscribe = false;
                
                // Dispose the main form's panedalogs
                TraceLogFilter.WriteLine(TraceLevel.Verbose, @"Closing main form ""PaneDialogs"""); 
                mainForm.PaneContentManager.ClosePaneDialogs();                             

                // Dispose any remaining controls of the main form.
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Disposing remaining main form controls");

                foreach ( Control c in frmMain.Instance.Controls )
                {
                    try
                    {
                        c.Dispose();
                    }
                    catch
                    {}
                }

                mainForm.Controls.Clear();

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Disposing ApplicationManager");
                ApplicationManager.Instance.Dispose();

                // Garbage collect...
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "GC.Collect()");
                GC.Collect(GC.MaxGeneration);
                GC.WaitForPendingFinalizers();

                try
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Disposing SyncTimer");
                    // If startup never created the timer, the resulting exception is swallowed
                    // here.
                    _SyncTimer.Enabled = false;
                    _SyncTimer.Dispose();
                    _SyncTimer = null;
                }
                catch { }

                // The handler shutdowns run under a lock on SharedModuleManager's type. Each
                // shutdown is null-checked and has its own try.
                lock ( typeof(SharedModuleManager) )
                {
                    try
                    {
                        if ( SharedModuleManager.UIModeHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, @"Shutting down UIModeHandler");
                            SharedModuleManager.UIModeHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.RadarTestPatternGenerator != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, @"Shutting down RadarTestPatternGenerator");
                            SharedModuleManager.RadarTestPatternGenerator.Shutdown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.RadarSpokeHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, @"Shutting down RadarSpokeHandler");
                            SharedModuleManager.RadarSpokeHandler.ShutDown();
                        }
                    }
                    catch { }
                    
                    try
                    {
                        if ( SharedModuleManager.UserNamedDevicesHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, @"Shutting down UserNamedDevicesHandler");
                            SharedModuleManager.UserNamedDevicesHandler.ShutDown();
                        }
                    }
                    catch { }
                }

                try
                {
                    // Shutdown the channel handler...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down ClientChannelHandler");
                    ClientChannelHandler.Instance.ShutDown();
                }
                catch { }

                try
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down remoting servers");

                    // These servers are stopped here on every node, not only on the master, before
                    // the listeners and the mediator go down.
                    DataCacheServer.DataCacheServer.Stop();
                    ModelServer.ModelServer.Stop();
                    RadarServer.RadarServer.Stop();
                }
                catch { }

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Stopping the VNIB");
                HardwareServiceHelper.StopVnibServices();

                try
                {
                    // Shutdown the UDPDataListener...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the UDPChannelDataListener");
                    UDPChannelDataListener.UDPChannelDataListener.Instance.Shutdown();
                }
                catch { }

                try
                {
                    // Shutdown the UDPDataListener...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the UDPChannelSounderDataListener");
                    UDPChannelDataListener.UDPChannelSounderDataListener.Instance.Shutdown();
                }
                catch { }

                try
                {
                    // Shutdown the event mediator...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the EventMediator");
                    EventMediatorFacade.Shutdown();
                }
                catch { }

                try
                {
                    if ( masterStarted )
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the AlarmManager");
                        AlarmManager.Instance.Shutdown();
                    }
                }
                catch { }

                try
                {
                    if ( NavDevices.Started )
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the NavDevices");
                        NavDevices.Shutdown();
                    }
                }
                catch { }

                try
                {
                    // The ChannelManager is shut down only when the singleton registry does not
                    // already report it as Destroyed.
                    SingletonManagement.InstantiationState state =
                        SingletonManagement.SingletonRegistry.GetInstantiationState(typeof(ChannelManager.ChannelManager));
                
                    if ( state != SingletonManagement.InstantiationState.Destroyed )
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the ChannelManager");
                        ChannelManager.ChannelManager.Instance.Shutdown();
                    }
                }
                catch { }

                try
                {
                    // Shutdown axis casmera manager
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the AxisCameraManager");
                    AxisCameraManager.Instance.Shutdown();
                }
                catch { }

                try
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Cleaning up the NavSpace");
                    NavSpace.CleanUp();
                }
                catch { }

                try
                {
                    // Shutdown data cache server...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down up the DataCacheServerSingleton");
                    // The three server singletons share one try, so a failure in the data cache or
                    // model server skips the shutdowns after it.
                    DataCacheServerSingleton.Instance.Shutdown();

                    // Shutdown model server...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down up the ModelServerSingleton");
                    ModelServerSingleton.Instance.Shutdown();

                    // Shutdown radar server...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down up the RadarServerSingleton");
                    RadarServerSingleton.Instance.Shutdown();
                }
                catch { }

                try
                {
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Disposing the NRadarServer");
                    NRadarServer.Instance.Dispose();
                }
                catch { }

                try
                {
                    // Shutdown the NodeStatusNotifier...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the NodeStatusNotifier");
                    NodeStatusNotifier.Instance.Shutdown();
                }
                catch { }

                try
                {
                    // Shutdown the NodeStatusRegister...
                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the NodeStatusRegister");
                    NodeStatusRegister.Instance.ShutDown();
                }
                catch { }

                lock ( typeof(SharedModuleManager) )
                {
                    try
                    {
                        if ( SharedModuleManager.VoyageHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the VoyageHandler");
                            SharedModuleManager.VoyageHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.TrackHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the TrackHandler");
                            SharedModuleManager.TrackHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.AnchorHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the AnchorHandler");
                            SharedModuleManager.AnchorHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.UserObjectHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the UserObjectHandler");
                            SharedModuleManager.UserObjectHandler.ShutDown();
                        }
                    }
                    catch { }
                    
                    try
                    {
                        if ( SharedModuleManager.RadarHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the RadarHandler");
                            SharedModuleManager.RadarHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.SounderHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the SounderHandler");
                            SharedModuleManager.SounderHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.RadarTargetHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the RadarTargetHandler");
                            SharedModuleManager.RadarTargetHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.RouteHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the RouteHandler");
                            SharedModuleManager.RouteHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.SelectionHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the SelectionHandler");
                            SharedModuleManager.SelectionHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.Chart3DHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the Chart3DHandler");
                            SharedModuleManager.Chart3DHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.TidesHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the TidesHandler");
                            SharedModuleManager.TidesHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.AISHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, @"Shutting down AISHandler");
                            SharedModuleManager.AISHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.NMEA2000DataPacketHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, @"Shutting down EngineHandler");
                            SharedModuleManager.NMEA2000DataPacketHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.WeatherHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, @"Shutting down WeatherHandler");
                            SharedModuleManager.WeatherHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        // Weather data is erased after WeatherHandler has shut down and before
                        // ChartHandler, and only when the setting enables it.
                        if ( AppSettingsHelper.WeatherDataErasingEnabled )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Erasing Weather Data files");
                            EraseWeatherDataFiles();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.ChartHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the ChartHandler");
                            SharedModuleManager.ChartHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.VesselSpecHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the VesselSpecHandler");
                            SharedModuleManager.VesselSpecHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.NavSettingsHandler != null )
                        {
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the NavSettingsHandler");
                            SharedModuleManager.NavSettingsHandler.ShutDown();
                        }
                    }
                    catch { }

                    try
                    {
                        if ( SharedModuleManager.LeaseHandler != null )
                        {
                            // Shutdown the lease handler - adn release all leases
                            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Shutting down the LeaseHandler");
                            SharedModuleManager.LeaseHandler.ShutDown();
                        }
                    }
                    catch { }
                }
                
                try
                {
                    Nmea2000ChannelDataListener.Instance.Shutdown();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "NMEA2000 thread has been closed");
                }
                catch(Exception e)
                {
                    TraceLogFilter.WriteLine(e.ToString());
                }

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Closing open sockets");
                SocketManager.Instance.CloseAll();

                // Dispose the application shutdown timer...
                if ( _ShutdownTimeoutTimer != null )
                {
                    _ShutdownTimeoutTimer.Dispose();
                    _ShutdownTimeoutTimer = null;
                }

                // Garbage collect...
                TraceLogFilter.WriteLine(TraceLevel.Verbose, "GC.Collect");
                GC.Collect(GC.MaxGeneration);
                GC.WaitForPendingFinalizers();
            }

            Program.DeregisterThreadExceptionHandler();

            DateTime shutdownHiResFinish = DateTime.Now;

            // Wall-clock duration of the whole shutdown, written to the trace log.
            TimeSpan shutdownTime = shutdownHiResFinish - shutdownHiResStart;

            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Finished shutdown");
            TraceLogFilter.WriteLine(TraceLevel.Verbose, "Navsuite shutdown took " + shutdownTime.TotalMilliseconds + "ms");
        }

        /// <summary>
        /// Ends the run under the type lock. A pending restart request is cleared before
        /// Application.Restart is called, so re-entering here cannot restart twice.
        /// Application.Exit is then called in every case.
        /// </summary>
        public void ExitApp()
        {
            lock (typeof(NavSuiteStartup))
            {
                if ( _RestartApplicationRequested )
                {
                    _RestartApplicationRequested = false;

                    try
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Verbose, "Calling Application.Restart()");
                        Application.Restart();
                    }
                    catch { }                    
                }

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "Calling Application.Exit()");
                Application.Exit();
            }
        }

        /// <summary>
        /// Sets the configured master node as the CMAP license server
        /// </summary>
        private void SynchronizeCmapMasterWithNavSuiteMaster()
        {
            string master = NodeConfigHelper.Instance.MasterNode;
            // The license server always follows the configured master node, which PerformStartup
            // may have changed from "localhost" to this machine's name.
            CmapLicenseServerHelper.LicenseServer = master;

            string logText = String.Format("Set {0} as CMAP license server", master);
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, logText);
        }

        /// <summary>
        /// Deletes *.log files larger than 204,800 bytes, taken from the top level of the folder
        /// that GetCMapPath reports. A missing folder, a missing registry value or a file that
        /// cannot be deleted is silently ignored.
        /// </summary>
        private void EraseLargeCMapLogFiles()
        {
            try
            {
                string cmapPath = GetCMapPath();
                string[] logFilePaths = Directory.GetFiles(cmapPath, "*.log");
                foreach ( string logFilePath in logFilePaths )
                {
                    FileInfo file = new FileInfo(logFilePath);
                    if ( file.Exists && file.Length > 204800L)
                    {
                        try
                        {
                            // ReSharper disable once AssignNullToNotNullAttribute
                            File.Delete(file.FullName);
                        }
                        // ReSharper disable once EmptyGeneralCatchClause
                        catch { }
                    }
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch { }
        }

        private static string GetCMapPath()
        {
            // CreateSubKey opens the key or creates it if absent. A missing KeyPath value
            // therefore returns null instead of throwing, and the key is closed in every case.
            RegistryKey tempKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\C-Map\CM93v3\Enum");
            try
            {
                return (string)tempKey.GetValue("KeyPath");
            }
            finally
            {
                if ( tempKey != null )
                    tempKey.Close();
            }
        }

        /// <summary>
        /// Wait for the service main loop to start so that all dll's are loaded.  Otherwise 
        /// we might unload the dll when Navsuite starts before the dll's are loaded 
        /// by C-Map service.
        /// </summary>
        private void WaitForCmapService()
        {
            string serviceName = "C-Map Service";

            // "." refers to the local machine. Reading Status throws if no service with this name
            // is installed, and that exception ends PerformStartup.
            ServiceController serviceController = new ServiceController(serviceName, ".");

            // Polls every 200 ms with Refresh, because Status is cached until refreshed. There is
            // no timeout.
            while ( serviceController.Status != ServiceControllerStatus.Running )
            {
                serviceController.Refresh();
                // ReSharper disable once MagicNumber
                Thread.Sleep(200);
            }
        }

        private void WaitForIPAddress()
        {
            if ( File.Exists(IP_ADDRESS_FILE) )
            {
                // The whole file is compared with IPAddress.ToString, so the file must hold the
                // address text alone, in that exact format.
                string ipaddress = File.ReadAllText(IP_ADDRESS_FILE);

                TraceLogFilter.WriteLine(TraceLevel.Verbose, "File IP = " + ipaddress);

                // Compare computer IP with the one give by DHCP.
                // If they differ, we know that DHCP address is not applied
                // succesfully yet.

                bool waitForChange = true;
                int count = 0;
                // At most 10 passes with a 1 s sleep after each miss, about 10 seconds in all. For
                // example, a match on the third pass ends the wait after about 2 seconds.
                while ( waitForChange && count < 10 )
                {
                    // regularly update the list
                    List<IPAddress> localIPs = IPAddressListHelper.GetIPAddressList();

                    TraceLogFilter.WriteLine(TraceLevel.Verbose, "Pass " + count);

                    foreach ( IPAddress ip in localIPs )
                    {
                        TraceLogFilter.WriteLine(TraceLevel.Verbose, "Actual IP = " + ip.ToString());
                        if ( ip.ToString() == ipaddress )
                        {
                            waitForChange = false;
                            break;
                        }
                    }

                    // If ipaddress doesn't change, wait for a while
                    if ( waitForChange )
                    {
                        count++;
                        Thread.Sleep(1000);
                    }
                }

                // After waiting, let's remove the file.
                try
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    File.Delete(IP_ADDRESS_FILE);
                }
                catch { }
            }
            else
            {
                TraceLogFilter.WriteLine(TraceLevel.Verbose, IP_ADDRESS_FILE + " doesn't exist");
            }
        }

        public void PowerDown()
        {
            // "Yes" switches the machine off with shutdown.exe: /s shuts down, /f forces
            // applications closed and /t 00 gives no delay.
            if ( AppSettingsHelper.PowerDown == "Yes" )
            {
                Process.Start("shutdown.exe", "/s /f /t 00");
            }
            else
            {
                _RestartApplicationRequested = false;

                int exitCode = 0;
                // Any other value is read as an exit code. Non-numeric text gives 0. For example,
                // "3" sets ExitCode to the NavsuiteExitCodes value 3.
                int.TryParse(AppSettingsHelper.PowerDown, out exitCode);

                // The restart flag was cleared above, so closing the main form leads through
                // theMainForm_Closed to PerformShutdown and a plain Application.Exit, not a
                // restart.
                ExitCode = (NavsuiteExitCodes)exitCode;

                // Stop main program.
                frmMain.Instance.Close();
            }
        }
    }
}
