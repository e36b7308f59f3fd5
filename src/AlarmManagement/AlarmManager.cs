using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.AlarmManagement
{
    /// <summary>
    /// Raises and clears alarms: each change is published as an AlarmEventArgs carrying the
    /// alarm's settings from Alarms/Alarms.txt in the static data folder.
    /// </summary>
    public class AlarmManager
    {
        #region Alarm settings

        /// <summary>
        /// The settings of one alarm, from one line of Alarms.txt.
        /// </summary>
        private class AlarmSettings
        {
            public AttributeSetting MajorVisualNotification;
            public AttributeSetting MinorVisualNotification;
            public AttributeSetting ClearsAfterTimeout;
            public int TimeOut;
            public AlarmLevel Level;
            public Audible Audible;
            public string Message;
            public string Units;
            public AttributeSetting UserSettable;
        }

        #endregion

        #region Fields

        private static readonly AlarmManager _instance = new AlarmManager();

        /// <summary>
        /// The file is read on the first Publish, not at construction, so a missing file or a
        /// malformed line throws from that first RaiseAlarm or ClearAlarm.
        /// </summary>
        private readonly Lazy<Dictionary<string, AlarmSettings>> _settings = new Lazy<Dictionary<string, AlarmSettings>>(ReadSettings);

        /// <summary>
        /// The event id and values of each raised alarm, by alarm id.
        /// </summary>
        private readonly Dictionary<string, Tuple<Guid, string[]>> _raised = new Dictionary<string, Tuple<Guid, string[]>>();

        #endregion

        #region Public

        public static AlarmManager Instance
        {
            get { return _instance; }
        }

        public void Start()
        {
        }

        /// <summary>
        /// Forgets the raised alarms.
        /// </summary>
        public void Shutdown()
        {
            lock (_raised)
            {
                _raised.Clear();
            }
        }

        /// <summary>
        /// Publishes the alarm as On, with its values filled into its message.
        /// </summary>
        public void RaiseAlarm(string alarmId, string[] values)
        {
            // Every raise gets a new event id. Raising an alarm that is already raised replaces
            // its id and values, so the later clear carries the latest ones.
            Guid eventId = Guid.NewGuid();
            lock (_raised)
            {
                _raised[alarmId] = Tuple.Create(eventId, values);
            }
            // Publish runs outside the lock, so event handlers never run while _raised is held.
            Publish(eventId, alarmId, State.On, values);
        }

        /// <summary>
        /// Publishes a raised alarm as Off; an alarm that is not raised is left alone.
        /// </summary>
        public void ClearAlarm(string alarmId)
        {
            Tuple<Guid, string[]> raised;
            lock (_raised)
            {
                if (!_raised.TryGetValue(alarmId, out raised))
                {
                    return;
                }
                _raised.Remove(alarmId);
            }
            // The Off event reuses the id and values of the matching On event, so listeners can
            // pair the two.
            Publish(raised.Item1, alarmId, State.Off, raised.Item2);
        }

        #endregion

        #region Private

        private void Publish(Guid eventId, string alarmId, State state, string[] values)
        {
            // An alarm id that has no line in Alarms.txt throws KeyNotFoundException here.
            AlarmSettings settings = _settings.Value[alarmId];
            // The message is a composite format string. For example, "Depth {0} below {1}" with
            // values {"3", "5"} gives "Depth 3 below 5". A placeholder index beyond the values
            // throws FormatException.
            string message = string.Format(settings.Message, values.Cast<object>().ToArray());
            EventMediatorFacade.Publish(new AlarmEventArgs(eventId, alarmId, settings.MajorVisualNotification,
                settings.MinorVisualNotification, settings.ClearsAfterTimeout, settings.TimeOut, settings.Level,
                settings.Audible, state, message, values, settings.Units, settings.UserSettable));
        }

        private static Dictionary<string, AlarmSettings> ReadSettings()
        {
            Dictionary<string, AlarmSettings> settings = new Dictionary<string, AlarmSettings>();
            string path = Path.Combine(AppSettingsHelper.NavsuiteStaticDataDirectory, "Alarms", "Alarms.txt");
            // A line is skipped when it starts with "#" in its first column or has no "=".
            foreach (string line in File.ReadAllLines(path).Where(l => !l.StartsWith("#") && l.Contains("=")))
            {
                // The line reads
                // "id=major|minor|clears|timeout|level|audible|message|units|userSettable". Only
                // the first "=" splits id from fields, so a message may contain "=" but not "|".
                // Fewer than nine fields throws; a repeated id keeps its last line.
                string[] fields = line.Substring(line.IndexOf('=') + 1).Split('|');
                settings[line.Substring(0, line.IndexOf('='))] = new AlarmSettings
                {
                    MajorVisualNotification = Parse<AttributeSetting>(fields[0]),
                    MinorVisualNotification = Parse<AttributeSetting>(fields[1]),
                    ClearsAfterTimeout = Parse<AttributeSetting>(fields[2]),
                    TimeOut = int.Parse(fields[3]),
                    Level = Parse<AlarmLevel>(fields[4]),
                    Audible = Parse<Audible>(fields[5]),
                    Message = fields[6],
                    Units = fields[7],
                    UserSettable = Parse<AttributeSetting>(fields[8])
                };
            }
            return settings;
        }

        private static T Parse<T>(string value)
        {
            // The match is case-sensitive, and a name that is not in the enum throws.
            return (T)Enum.Parse(typeof(T), value);
        }

        #endregion
    }
}
