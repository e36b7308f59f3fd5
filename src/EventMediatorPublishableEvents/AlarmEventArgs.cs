using System;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// An alarm was raised or cleared, with the alarm's settings. Handlers take the constructor's
    /// values in order.
    /// </summary>
    public class AlarmEventArgs : PublishableEventArgs
    {
        public AlarmEventArgs(Guid alarmEventID, string alarmID, AttributeSetting majorVisualNotification, AttributeSetting minorVisualNotification, AttributeSetting clearsAfterTimeout, int timeOut, AlarmLevel alarmLevel, Audible audible, State state, string message, string[] alarmValues, string alarmUnits, AttributeSetting userSettable)
            : base(alarmEventID, alarmID, majorVisualNotification, minorVisualNotification, clearsAfterTimeout, timeOut, alarmLevel, audible, state, message, alarmValues, alarmUnits, userSettable)
        {
        }
    }
}
