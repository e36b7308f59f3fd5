using System;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    public static class DataMigratationHelper
    {
        /// <summary>
        /// Every data type kept with a schema version, checked and migrated at startup.
        /// </summary>
        public static DataType[] MigratableDataTypes
        {
            get { return (DataType[])Enum.GetValues(typeof(DataType)); }
        }
    }
}
