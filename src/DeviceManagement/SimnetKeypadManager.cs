using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Torrimex.Navsuite.TraceLoggingFilters;
using Welmelio.OP30;
using Welmelio.Pegasus;
using Welmelio.SimNet;

namespace Torrimex.Navsuite.DeviceManagement
{
    /// <summary>
    /// The OP30 keypads on the SimNet bus: their settings, claiming them for this display, and
    /// the automatic selection of the bus's data sources.
    /// </summary>
    public class SimnetKeypadManager
    {
        #region Private vars
        private static readonly SimnetKeypadManager _instance = new SimnetKeypadManager();
        private readonly OP30Manager _keypadManager = new OP30Manager();
        private readonly List<uint> _dataSources = new List<uint>();
        private readonly Timer _selectionTimer = new Timer { Interval = SimNetDataSources.StepTime };
        private List<uint> _dataSourcesFound;
        private int _selectionStep;
        #endregion

        private SimnetKeypadManager()
        {
            _selectionTimer.Tick += SelectionTimer_Tick;
        }

        public static SimnetKeypadManager Instance
        {
            get { return _instance; }
        }

        public event EventHandler DatasourcesAutoSourceSelectionCompleted;
        public event EventHandler DataSourcesAutoSourceSelectionStarted;
        public event ProgressChangedEventHandler DatasourcesAutoSelectionProgress;

        public OP30Manager KeypadManager
        {
            get { return _keypadManager; }
        }

        /// <summary>
        /// True while no data source has been selected on the bus.
        /// </summary>
        public bool NoDataSources
        {
            get { return _dataSources.Count == 0; }
        }

        public object GetSettingFromKeypad(IOP30Device keypad, string settingName)
        {
            return ((OP30Device)keypad).GetSetting(settingName);
        }

        /// <summary>
        /// Writes a setting (an id) to the keypad.
        /// </summary>
        public void ApplySettingToKeypad(IOP30Device keypad, string settingName, string value)
        {
            ((OP30Device)keypad).SetSetting(settingName, uint.Parse(value));
        }

        /// <summary>
        /// Claims the keypad with the unique id for this display.
        /// </summary>
        public void ClaimKeypad(string nmea2000UniqueId)
        {
            foreach (IOP30Device keypad in _keypadManager.GetOP30s())
            {
                if (keypad.Nmea2000UniqueId.ToString() == nmea2000UniqueId)
                {
                    ApplySettingToKeypad(keypad, "MasterId", PegasusInterface.Instance.Nmea2000UniqueId.ToString());
                }
            }
        }

        /// <summary>
        /// Asks each keypad this display has claimed to show that it belongs to it, and logs it.
        /// </summary>
        public void IdentifyKeypads(List<IOP30Device> keypads)
        {
            foreach (IOP30Device keypad in keypads)
            {
                ((OP30Device)keypad).Identify();
                TraceLogFilters.SimNetKeypads.WriteLine(TraceLevel.Info, "Keypad {0} is claimed by this display", keypad.Nmea2000UniqueId);
            }
        }

        /// <summary>
        /// Runs the automatic data source selection again: the selection is cleared, and the bus
        /// makes it anew from the data sources on it, one step a tick of the GUI thread's message
        /// loop: its start, its progress (to 100) as each data source is selected, then its end.
        /// Returns at once; call it on the GUI thread.
        /// </summary>
        public void SetGlobalResetDataSourceSelection()
        {
            _dataSources.Clear();
            _dataSourcesFound = new List<uint>(SimNetDataSources.OnBus);
            _selectionStep = 0;
            _selectionTimer.Start();
        }

        /// <summary>
        /// One step of the selection: the start, then one data source selected a step (a scan
        /// of one step when there is none), then the end.
        /// </summary>
        private void SelectionTimer_Tick(object sender, EventArgs e)
        {
            int step = _selectionStep++;
            int steps = Math.Max(_dataSourcesFound.Count, 1);
            if (step == 0)
            {
                Raise(DataSourcesAutoSourceSelectionStarted);
            }
            else if (step <= steps)
            {
                if (step <= _dataSourcesFound.Count)
                {
                    _dataSources.Add(_dataSourcesFound[step - 1]);
                }
                ProgressChangedEventHandler progress = DatasourcesAutoSelectionProgress;
                if (progress != null)
                {
                    progress(this, new ProgressChangedEventArgs(step * 100 / steps, null));
                }
            }
            else
            {
                // Stopped first: a handler may start the selection again.
                _selectionTimer.Stop();
                Raise(DatasourcesAutoSourceSelectionCompleted);
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
