using System;

namespace Torrimex.Navsuite.AlarmManagement
{
    public class AlarmManager
    {
        public static AlarmManager Instance { get; } = new AlarmManager();
        public void RaiseAlarm(string alarmId, string[] values)
        {
            throw new NotImplementedException();
        }
        public void ClearAlarm(string alarmId)
        {
            throw new NotImplementedException();
        }
        public void Start()
        {
            throw new NotImplementedException();
        }
        public void Shutdown()
        {
            throw new NotImplementedException();
        }
    }
}
