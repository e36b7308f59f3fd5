using System.Collections.Generic;
using System.IO;
using Torrimex.Navsuite.DatabaseServer;
using Torrimex.Navsuite.DataCommon;
using Xunit;

namespace Torrimex.Navsuite.Tests
{
    /// <summary>
    /// The unit's data: validity against the schemas, factory defaults, migration, marks.
    /// </summary>
    public class DataTests
    {
        private static string VersionFolder(int version)
        {
            return Path.Combine(DataDirectoryHelper.CurrentPath(DataType.Routes), version.ToString());
        }

        private static List<Dictionary<string, string>> Records(string file)
        {
            return DataFile.Read(Path.Combine(DataDirectoryHelper.CurrentSchemaCurrentPath(DataType.Routes), file));
        }

        private static void WriteRoutesVersion1(string marks)
        {
            Directory.CreateDirectory(VersionFolder(1));
            File.WriteAllText(Path.Combine(VersionFolder(1), "Routes.txt"), "Name=Home\nWaypoints=59.9 10.7;60.0 10.8\n");
            File.WriteAllText(Path.Combine(VersionFolder(1), "Marks.txt"), marks);
        }

        [Fact]
        public void FactoryDefaultsAreRestoredWhenNoVersionIsValid()
        {
            Gui.ResetShare();
            Assert.Equal(2, DatabaseVersion.GetDataSchemaVersion(DataType.Routes));
            Assert.False(DataRecovery.EnsureFilesAreValid(DataType.Routes, 2));
            Assert.False(DataRecovery.EnsureFilesAreValid(DataType.Routes, 1));

            DataRecovery.RestoreFactoryDefaults(DataType.Routes);

            Assert.True(DataRecovery.EnsureFilesAreValid(DataType.Routes, 2));
        }

        [Fact]
        public void OlderValidDataIsMigratedToTheCurrentSchema()
        {
            Gui.ResetShare();
            WriteRoutesVersion1("Name=Reef\nTime=2024-05-01T10:00:00\nPosition=59.9 10.7\n");
            Assert.False(DataRecovery.EnsureFilesAreValid(DataType.Routes, 2));
            Assert.True(DataRecovery.EnsureFilesAreValid(DataType.Routes, 1));

            DataRecovery.PerformMigration(DataType.Routes,
                new DirectoryInfo(DataDirectoryHelper.CurrentSchemaCurrentPath(DataType.Routes)),
                new DirectoryInfo(VersionFolder(1)), 1, 2);

            Assert.True(DataRecovery.EnsureFilesAreValid(DataType.Routes, 2));
            Dictionary<string, string> mark = Records("Marks.txt")[0];
            Assert.Equal("Reef", mark["Name"]);
            Assert.Equal("Event", mark["Symbol"]);
            Assert.Equal("59.9 10.7;60.0 10.8", Records("Routes.txt")[0]["Waypoints"]);
            Assert.Contains("Migrated Marks.txt of Routes from schema 1 to 2: 1 records, fields added: Symbol",
                File.ReadAllText(DataDirectoryHelper.DataMigrationLogPath));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("Name=Reef\nPosition=59.9 10.7\n")]
        [InlineData("Name=Reef\nnot a field\n")]
        public void FilesMissingOrNotMatchingTheSchemaAreNotValid(string marks)
        {
            Gui.ResetShare();
            WriteRoutesVersion1(marks ?? string.Empty);
            if (marks == null)
            {
                File.Delete(Path.Combine(VersionFolder(1), "Marks.txt"));
            }

            Assert.False(DataRecovery.EnsureFilesAreValid(DataType.Routes, 1));
        }
    }
}
