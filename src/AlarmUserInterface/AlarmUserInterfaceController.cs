using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.AlarmUserInterface
{
    /// <summary>
    /// Shows the alarms on the main window: the alarm panel (for alarms with an enabled major
    /// notification, when the control-panel GUI is used), the alarm log form, and the beeper,
    /// which is on while an audible alarm is on and not acknowledged (BeeperOn, BeeperOff).
    /// An alarm that clears after a timeout is acknowledged when its time is up.
    /// </summary>
    public class AlarmUserInterfaceController
    {
        #region Fields

        private readonly Form _mainForm;
        /// <summary>
        /// Ids of audible alarms that are on and not yet acknowledged. The beeper is on exactly
        /// while this set is non-empty.
        /// </summary>
        private readonly HashSet<string> _sounding = new HashSet<string>();
        /// <summary>
        /// At most one timer per alarm. Windows Forms timers tick on the UI thread, so no locking
        /// is needed.
        /// </summary>
        private readonly Dictionary<string, Timer> _timeouts = new Dictionary<string, Timer>();
        private AlarmControlPanelForm _panel;
        private Form _logForm;
        private ListBox _log;
        private bool _beeperOn;

        #endregion

        public AlarmUserInterfaceController(Form mainForm)
        {
            _mainForm = mainForm;
        }

        #region Properties and events

        public Point LogFormLocation { get; set; }
        public Cursor DefaultCursor { get; set; }
        public bool UseCPGUI { get; set; }

        /// <summary>
        /// Hears the keys pressed in the alarm windows (the main window's shortcuts).
        /// </summary>
        public KeyEventHandler KeyDown { get; set; }

        public Theme CurrentTheme { get; set; }

        /// <summary>
        /// Raised when an alarm with an enabled major notification turns on.
        /// </summary>
        public event EventHandler ProcessingStart;
        public event EventHandler BeeperOn;
        public event EventHandler BeeperOff;

        /// <summary>
        /// The alarm panel (null before Start and after ShutDown).
        /// </summary>
        public AlarmControlPanelForm Panel
        {
            get { return _panel; }
        }

        public bool IsBeeperOn
        {
            get { return _beeperOn; }
        }

        /// <summary>
        /// The lines of the alarm log.
        /// </summary>
        public IList<string> LogLines
        {
            // This returns a copy, so callers cannot change the log. It throws before Start
            // because _log is still null.
            get { return new List<string>(_log.Items.Cast<string>()); }
        }

        #endregion

        #region Start and shut down

        public void Start()
        {
            // Start must run before DoAlarmStateChange or ToggleLogForm, which use the forms
            // without null checks.
            _panel = new AlarmControlPanelForm();
            _panel.AlarmAcknowledged += Acknowledge;
            _log = new ListBox { Dock = DockStyle.Fill };
            _logForm = new Form { Name = "AlarmLogForm", Text = "Alarms", FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, ClientSize = new Size(400, 300) };
            _logForm.Controls.Add(_log);
            foreach (Form form in new[] { _panel, _logForm })
            {
                form.KeyPreview = true;
                // With KeyPreview set, the form sees keys before its focused control, so the main
                // window's shortcuts still work here.
                form.KeyDown += Form_KeyDown;
                if (DefaultCursor != null)
                {
                    form.Cursor = DefaultCursor;
                }
                // The theme is applied only if CurrentTheme was set before Start.
                if (CurrentTheme != null)
                {
                    form.BackColor = CurrentTheme.GetColor("RightMenuTextAreaBackColor");
                    form.ForeColor = CurrentTheme.GetColor("RightMenuTextAreaForeColor");
                }
            }
            if (CurrentTheme != null)
            {
                _panel.CurrentTheme = CurrentTheme;
            }
        }

        public void ShutDown()
        {
            foreach (Timer timer in _timeouts.Values)
            {
                timer.Dispose();
            }
            _timeouts.Clear();
            _sounding.Clear();
            // The sounding set is empty by now, so a beeper that was on raises BeeperOff.
            UpdateBeeper();
            // The log form is created together with the panel, so one null check covers both.
            if (_panel != null)
            {
                _panel.Close();
                _panel.Dispose();
                _logForm.Close();
                _logForm.Dispose();
                _panel = null;
                _logForm = null;
            }
        }

        #endregion

        #region Log form

        public void ToggleLogForm(PaneBaseControl activePane)
        {
            if (_logForm.Visible)
            {
                _logForm.Hide();
            }
            else
            {
                // The location is taken from LogFormLocation on every show.
                _logForm.Location = LogFormLocation;
                _logForm.Show(_mainForm);
            }
        }

        public void CloseLogFormIfVisible()
        {
            if (_logForm != null && _logForm.Visible)
            {
                _logForm.Hide();
            }
        }

        #endregion

        #region Alarms

        public void DoAlarmStateChange(string alarmID, AttributeSetting majorVisualNotification, AttributeSetting minorVisualNotification, AttributeSetting clearsAfterTimeout, int timeOut, AlarmLevel alarmLevel, Audible audible, State state, string message, string[] alarmValues, string alarmUnits, AttributeSetting userSettable)
        {
            bool on = state == State.On;
            // The values are already in the message (AlarmManager fills them in); their units follow it.
            string text = message + (alarmValues != null && alarmValues.Length > 0 ? " " + alarmUnits : string.Empty);
            // Newest entries go first, for example "14:05:09 DEPTH ON Depth 3 m".
            _log.Items.Insert(0, DateTime.Now.ToString("HH:mm:ss") + " " + alarmID + (on ? " ON " : " OFF ") + text.Trim());

            if (!on)
            {
                // An alarm that turns off leaves the panel; the panel hides once empty, and the
                // alarm stops sounding and loses its timeout.
                _panel.RemoveAlarm(alarmID);
                if (!_panel.HasAlarms)
                {
                    _panel.Hide();
                }
                Acknowledge(alarmID);
                return;
            }

            if (audible != Audible.Silent)
            {
                _sounding.Add(alarmID);
            }
            if (majorVisualNotification == AttributeSetting.Enabled)
            {
                // ProcessingStart is raised even when UseCPGUI is off and the panel stays hidden.
                if (ProcessingStart != null)
                {
                    ProcessingStart(this, EventArgs.Empty);
                }
                if (UseCPGUI)
                {
                    _panel.ShowAlarm(alarmID, text.Trim());
                    _panel.Location = LogFormLocation;
                    _panel.Show(_mainForm);
                }
            }
            // The timeout is in seconds. Zero or less means the alarm never times out.
            if (clearsAfterTimeout == AttributeSetting.Enabled && timeOut > 0)
            {
                StartTimeout(alarmID, timeOut);
            }
            UpdateBeeper();
        }

        /// <summary>
        /// When an alarm comes on again, its existing timer is reused and restarted for the full
        /// time, for example 30 s gives an Interval of 30000 ms.
        /// </summary>
        private void StartTimeout(string alarmID, int seconds)
        {
            Timer timer;
            if (!_timeouts.TryGetValue(alarmID, out timer))
            {
                timer = new Timer();
                // On a tick the alarm leaves the panel and is acknowledged. Acknowledge disposes
                // this timer, so each timer fires only once.
                timer.Tick += (sender, e) =>
                {
                    _panel.RemoveAlarm(alarmID);
                    Acknowledge(alarmID);
                };
                _timeouts[alarmID] = timer;
            }
            timer.Stop();
            timer.Interval = seconds * 1000;
            timer.Start();
        }

        /// <summary>
        /// An acknowledged or cleared alarm stops sounding and its timeout ends.
        /// </summary>
        private void Acknowledge(string alarmID)
        {
            Timer timer;
            if (_timeouts.TryGetValue(alarmID, out timer))
            {
                // Disposing the timer also stops it.
                timer.Dispose();
                _timeouts.Remove(alarmID);
            }
            _sounding.Remove(alarmID);
            UpdateBeeper();
        }

        private void UpdateBeeper()
        {
            bool on = _sounding.Count > 0;
            // Events are raised only when the state changes, so repeated calls do not repeat
            // BeeperOn or BeeperOff.
            if (on == _beeperOn)
            {
                return;
            }
            _beeperOn = on;
            EventHandler handler = on ? BeeperOn : BeeperOff;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDown != null)
            {
                KeyDown(sender, e);
            }
        }

        #endregion
    }
}
