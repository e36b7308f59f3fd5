using System;
using Torrimex.Navsuite.Core.Commands;

namespace Torrimex.Navsuite.AlarmManagement
{
    public class RaiseAlarmCmd : ICommand
    {
        public RaiseAlarmCmd(string alarmId, string[] values)
        {
        }
    }
}
