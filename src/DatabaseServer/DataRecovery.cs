using System;
using System.IO;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    public static class DataRecovery
    {
        public static bool EnsureFilesAreValid(DataType dataType, int schemaVersion)
        {
            throw new NotImplementedException();
        }
        public static void RestoreFactoryDefaults(DataType dataType)
        {
            throw new NotImplementedException();
        }
        public static void PerformMigration(DataType dataType, DirectoryInfo schemaCurrentDir, DirectoryInfo dataCurrentDir, int fromVersion, int toVersion)
        {
            throw new NotImplementedException();
        }
        public static event EventHandler<RestoreBackupEventArgs> RestoringBackup;
        public static event EventHandler<RestoreBackupEventArgs> RestoreBackupFailed;
    }
}
