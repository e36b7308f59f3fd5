using System;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    public static class DataMigratationHelper
    {
        public static DataType[] MigratableDataTypes { get; set; }
    }
}
