using System;
using System.Collections.Generic;
using System.IO;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    /// <summary>
    /// Validity of each data type's files against its schema versions, restoring of the factory
    /// defaults, and migration of older data to the current schema version.
    /// </summary>
    public static class DataRecovery
    {
        #region Events

        /// <summary>
        /// Raised before a data type's current files are replaced.
        /// </summary>
        public static event EventHandler<RestoreBackupEventArgs> RestoringBackup;

        /// <summary>
        /// Raised when replacing a data type's current files failed.
        /// </summary>
        public static event EventHandler<RestoreBackupEventArgs> RestoreBackupFailed;

        #endregion

        #region Validity

        /// <summary>
        /// True when the data folder of that schema version holds every file the schema names,
        /// and every record of each file has every field the schema requires for it.
        /// </summary>
        public static bool EnsureFilesAreValid(DataType dataType, int schemaVersion)
        {
            DataSchema schema = DataSchema.Load(dataType, schemaVersion);
            string folder = Path.Combine(DataDirectoryHelper.CurrentPath(dataType), schemaVersion.ToString());
            if (schema == null || !Directory.Exists(folder))
            {
                return false;
            }

            foreach (string file in schema.Files)
            {
                string path = Path.Combine(folder, file);
                if (!File.Exists(path))
                {
                    return Refuse(dataType, schemaVersion, file + " is missing");
                }

                List<Dictionary<string, string>> records;
                try
                {
                    records = DataFile.Read(path);
                }
                catch (InvalidDataException exception)
                {
                    return Refuse(dataType, schemaVersion, exception.Message);
                }

                foreach (Dictionary<string, string> record in records)
                {
                    foreach (string field in schema.Fields(file).Keys)
                    {
                        if (!record.ContainsKey(field))
                        {
                            return Refuse(dataType, schemaVersion, file + " has a record without " + field);
                        }
                    }
                }
            }
            return true;
        }

        private static bool Refuse(DataType dataType, int schemaVersion, string reason)
        {
            DataMigrationLogHelper.LogMessage(string.Format("{0} data of schema {1} is not valid: {2}", dataType, schemaVersion, reason));
            return false;
        }

        #endregion

        #region Recovery and migration

        /// <summary>
        /// Copies the shipped factory default files into the current schema version's folder.
        /// </summary>
        public static void RestoreFactoryDefaults(DataType dataType)
        {
            RestoreBackupEventArgs args = new RestoreBackupEventArgs(dataType);
            RestoringBackup?.Invoke(null, args);
            try
            {
                FileSystemHelper.CopyDirectory(
                    DataDirectoryHelper.FactoryDefaultsPath(dataType),
                    DataDirectoryHelper.CurrentSchemaCurrentPath(dataType),
                    new string[] { "*.*" });
                DataMigrationLogHelper.LogMessage("Factory defaults restored for " + dataType);
            }
            catch (Exception)
            {
                RestoreBackupFailed?.Invoke(null, args);
                throw;
            }
        }

        /// <summary>
        /// Migrates the data of an older schema version (in dataCurrentDir) into the folder of the
        /// newer one (schemaCurrentDir): each file the newer schema names is copied, and each field
        /// it adds is filled with its default. A file the older data lacks starts empty.
        /// </summary>
        public static void PerformMigration(DataType dataType, DirectoryInfo schemaCurrentDir, DirectoryInfo dataCurrentDir, int fromVersion, int toVersion)
        {
            DataSchema schema = DataSchema.Load(dataType, toVersion);
            foreach (string file in schema.Files)
            {
                string source = Path.Combine(dataCurrentDir.FullName, file);
                List<Dictionary<string, string>> records = File.Exists(source) ? DataFile.Read(source) : new List<Dictionary<string, string>>();

                List<string> added = new List<string>();
                foreach (KeyValuePair<string, string> field in schema.Fields(file))
                {
                    foreach (Dictionary<string, string> record in records)
                    {
                        if (!record.ContainsKey(field.Key))
                        {
                            record[field.Key] = field.Value;
                            if (!added.Contains(field.Key))
                            {
                                added.Add(field.Key);
                            }
                        }
                    }
                }

                DataFile.Write(Path.Combine(schemaCurrentDir.FullName, file), records);
                DataMigrationLogHelper.LogMessage(string.Format("Migrated {0} of {1} from schema {2} to {3}: {4} records, fields added: {5}",
                    file, dataType, fromVersion, toVersion, records.Count, added.Count == 0 ? "none" : string.Join(", ", added.ToArray())));
            }
        }

        #endregion
    }
}
