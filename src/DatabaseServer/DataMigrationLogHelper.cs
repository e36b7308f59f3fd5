using System;

namespace Torrimex.Navsuite.DatabaseServer
{
    public static class DataMigrationLogHelper
    {
        public static void LogMessage(string message)
        {
            throw new NotImplementedException();
        }
    }
}
