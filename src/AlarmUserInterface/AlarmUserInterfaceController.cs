using System;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.AlarmUserInterface
{
    public class AlarmUserInterfaceController
    {
        public AlarmUserInterfaceController(Form mainForm)
        {
        }
        public Point LogFormLocation { get; set; }
        public Cursor DefaultCursor { get; set; }
        public Theme CurrentTheme { get; set; }
        public bool UseCPGUI { get; set; }
        public KeyEventHandler KeyDown { get; set; }
        public event EventHandler ProcessingStart;
        public event EventHandler BeeperOn;
        public event EventHandler BeeperOff;
        public void Start()
        {
            throw new NotImplementedException();
        }
        public void ShutDown()
        {
            throw new NotImplementedException();
        }
        public void ToggleLogForm(PaneBaseControl activePane)
        {
            throw new NotImplementedException();
        }
        public void CloseLogFormIfVisible()
        {
            throw new NotImplementedException();
        }
        public void DoAlarmStateChange(string alarmID, AttributeSetting majorVisualNotification, AttributeSetting minorVisualNotification, AttributeSetting clearsAfterTimeout, int timeOut, AlarmLevel alarmLevel, Audible audible, State state, string message, string[] alarmValues, string alarmUnits, AttributeSetting userSettable)
        {
            throw new NotImplementedException();
        }
    }
}
