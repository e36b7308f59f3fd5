using System;
using System.Collections.Generic;
using System.Globalization;
using Torrimex.Navsuite.DatabaseServer;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.UserObjects
{
    /// <summary>
    /// The user objects (marks), kept as records in Marks.txt of the Routes data.
    /// </summary>
    public class UserObjectManager
    {
        internal const string MarksFile = "Marks.txt";

        private readonly DatabaseFacade _database;
        private readonly List<Dictionary<string, string>> _marks;

        /// <summary>
        /// Loads the marks from the data proxy.
        /// </summary>
        public UserObjectManager(object proxy)
        {
            _database = (DatabaseFacade)proxy;
            _marks = _database.ReadRecords(DataType.Routes, MarksFile);
        }

        /// <summary>
        /// False while the route data is being replaced: marks are then kept in memory only.
        /// </summary>
        public bool FlushEnabled { get; set; } = true;

        /// <summary>
        /// Adds an event mark at the position, with the time, and writes the marks file.
        /// </summary>
        public void AddEventMark(object position)
        {
            lock (_marks)
            {
                Dictionary<string, string> mark = new Dictionary<string, string>();
                mark["Name"] = "Event " + (_marks.Count + 1);
                mark["Time"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
                mark["Position"] = Convert.ToString(position, CultureInfo.InvariantCulture);
                mark["Symbol"] = "Event";
                _marks.Add(mark);

                if (FlushEnabled)
                {
                    _database.WriteRecords(DataType.Routes, MarksFile, _marks);
                }
            }
        }
    }
}
