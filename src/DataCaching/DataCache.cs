using System;
using System.Diagnostics;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.DataCaching
{
    /// <summary>
    /// This node's cache of the master's data sets, and whether navigation data updates reach it.
    /// </summary>
    public class DataCache
    {
        private static readonly DataCache _instance = new DataCache();

        private DataCache()
        {
            NavigationDataUpdatesEnabled = true;
        }

        public static DataCache Instance
        {
            get { return _instance; }
        }

        public DateTime LastRefresh { get; private set; }

        public bool NavigationDataUpdatesEnabled { get; set; }

        /// <summary>
        /// Marks every data set as refreshed from the master now.
        /// </summary>
        public void RefreshAllDataSets()
        {
            LastRefresh = DateTime.Now;
            TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "All data sets refreshed");
        }
    }
}
