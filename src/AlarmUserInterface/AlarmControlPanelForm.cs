using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.AlarmUserInterface
{
    /// <summary>
    /// The alarm panel: shows the alarms not yet acknowledged, the first one on top. Tick
    /// acknowledges the alarm on top, cross acknowledges them all; each acknowledgement is
    /// raised with AlarmAcknowledged.
    /// </summary>
    public class AlarmControlPanelForm : Form
    {
        private readonly List<KeyValuePair<string, string>> _alarms = new List<KeyValuePair<string, string>>();
        private readonly Label _text;

        public AlarmControlPanelForm()
        {
            Name = "AlarmControlPanelForm";
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(400, 120);
            _text = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(_text);
        }

        /// <summary>
        /// Raised with the id of each alarm acknowledged.
        /// </summary>
        public event Action<string> AlarmAcknowledged;

        public bool HasAlarms
        {
            get { return _alarms.Count > 0; }
        }

        /// <summary>
        /// The text shown (the alarm on top and how many are waiting).
        /// </summary>
        public string AlarmText
        {
            get { return _text.Text; }
        }

        public Theme CurrentTheme
        {
            set
            {
                BackColor = value.GetColor("RightMenuTextAreaBackColor");
                ForeColor = value.GetColor("RightMenuTextAreaForeColor");
                _text.Font = value.GetFont("ApplicationTitleFont");
            }
        }

        /// <summary>
        /// Shows the alarm (or its new text when it is shown already).
        /// </summary>
        public void ShowAlarm(string alarmId, string text)
        {
            int index = _alarms.FindIndex(alarm => alarm.Key == alarmId);
            if (index >= 0)
            {
                _alarms[index] = new KeyValuePair<string, string>(alarmId, text);
            }
            else
            {
                _alarms.Add(new KeyValuePair<string, string>(alarmId, text));
            }
            UpdateText();
        }

        /// <summary>
        /// Takes a cleared alarm off the panel.
        /// </summary>
        public void RemoveAlarm(string alarmId)
        {
            _alarms.RemoveAll(alarm => alarm.Key == alarmId);
            UpdateText();
        }

        public void HandleTickKey()
        {
            if (_alarms.Count > 0)
            {
                Acknowledge(_alarms[0].Key);
            }
        }

        public void HandleCrossKey()
        {
            while (_alarms.Count > 0)
            {
                Acknowledge(_alarms[0].Key);
            }
        }

        private void Acknowledge(string alarmId)
        {
            RemoveAlarm(alarmId);
            if (AlarmAcknowledged != null)
            {
                AlarmAcknowledged(alarmId);
            }
        }

        private void UpdateText()
        {
            _text.Text = _alarms.Count == 0 ? string.Empty
                : _alarms[0].Value + (_alarms.Count > 1 ? "\n(+" + (_alarms.Count - 1) + ")" : string.Empty);
        }
    }
}
