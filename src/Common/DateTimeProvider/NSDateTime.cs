using System;
using System.Diagnostics;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.Common.DateTimeProvider
{
    /// <summary>
    /// The navigation time: local time corrected by the offset from the master's UTC time.
    /// </summary>
    public class NSDateTime
    {
        private static readonly NSDateTime _instance = new NSDateTime();

        private long _utcError;

        public static NSDateTime Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Local time plus the recorded offset from the master.
        /// </summary>
        public DateTime Now
        {
            get { return DateTime.Now.AddTicks(_utcError); }
        }

        /// <summary>
        /// The master's UTC time minus the local UTC time, in ticks (0 when within tolerance).
        /// </summary>
        public long UtcError
        {
            get { return _utcError; }
            set { _utcError = value; }
        }

        /// <summary>
        /// Logs the time zone this machine runs in.
        /// </summary>
        public void CheckSystemTimeZone()
        {
            TimeZoneInfo zone = TimeZoneInfo.Local;
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "System time zone: " + zone.Id + " (UTC offset " + zone.GetUtcOffset(DateTime.Now) + ")");
        }

        /// <summary>
        /// Brings the local clock to the master's time. Setting the system clock is the operating
        /// system's job, so the correction asked for is logged only.
        /// </summary>
        public void Sync()
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Time sync: local clock is " + TimeSpan.FromTicks(-_utcError) + " from the master's");
        }
    }
}
