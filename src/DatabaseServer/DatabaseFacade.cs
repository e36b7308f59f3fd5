using System;
using System.Collections.Generic;
using System.IO;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    /// <summary>
    /// The in-process database: the record files of each data type's current schema version
    /// under the NSData share, and when the data was last written.
    /// </summary>
    public class DatabaseFacade
    {
        private static readonly DatabaseFacade _instance = new DatabaseFacade();

        public static DatabaseFacade Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The last write time of this unit's own settings (local setup, GUI user settings).
        /// </summary>
        public DateTime LastLocalDataUpdate
        {
            get
            {
                return LastWriteTime(
                    Path.Combine(AppSettingsHelper.NSDataDirectory, "LocalSetup"),
                    DataDirectoryHelper.GUIUserSettingsPath);
            }
        }

        /// <summary>
        /// The last write time of the navigation data shared by the units (each data type's
        /// current schema version).
        /// </summary>
        public DateTime LastGlobalDataUpdate
        {
            get
            {
                List<string> folders = new List<string>();
                foreach (DataType dataType in DataMigratationHelper.MigratableDataTypes)
                {
                    folders.Add(DataDirectoryHelper.CurrentSchemaCurrentPath(dataType));
                }
                return LastWriteTime(folders.ToArray());
            }
        }

        #region Records

        /// <summary>
        /// The records of a file of the data type's current schema version; none if it is missing.
        /// </summary>
        internal List<Dictionary<string, string>> ReadRecords(DataType dataType, string file)
        {
            string path = Path.Combine(DataDirectoryHelper.CurrentSchemaCurrentPath(dataType), file);
            return File.Exists(path) ? DataFile.Read(path) : new List<Dictionary<string, string>>();
        }

        internal void WriteRecords(DataType dataType, string file, IEnumerable<Dictionary<string, string>> records)
        {
            DataFile.Write(Path.Combine(DataDirectoryHelper.CurrentSchemaCurrentPath(dataType), file), records);
        }

        #endregion

        private static DateTime LastWriteTime(params string[] folders)
        {
            DateTime last = DateTime.MinValue;
            foreach (string folder in folders)
            {
                if (!Directory.Exists(folder))
                {
                    continue;
                }
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    DateTime written = File.GetLastWriteTime(file);
                    if (written > last)
                    {
                        last = written;
                    }
                }
            }
            return last;
        }
    }
}
