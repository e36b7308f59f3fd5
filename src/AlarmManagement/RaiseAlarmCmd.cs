using Torrimex.Navsuite.Core.Commands;

namespace Torrimex.Navsuite.AlarmManagement
{
    /// <summary>
    /// Raises an alarm when executed (by the model server).
    /// </summary>
    public class RaiseAlarmCmd : ICommand
    {
        private readonly string _alarmId;
        private readonly string[] _values;

        public RaiseAlarmCmd(string alarmId, string[] values)
        {
            _alarmId = alarmId;
            _values = values;
        }

        public void Execute()
        {
            AlarmManager.Instance.RaiseAlarm(_alarmId, _values);
        }
    }
}
