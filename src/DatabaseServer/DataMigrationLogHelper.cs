using System;
using System.IO;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    /// <summary>
    /// Writes the steps of data validation, recovery and migration to the data migration log
    /// file under the NSData share.
    /// </summary>
    public static class DataMigrationLogHelper
    {
        private static readonly object _lock = new object();

        public static void LogMessage(string message)
        {
            lock (_lock)
            {
                string path = DataDirectoryHelper.DataMigrationLogPath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }
    }
}
