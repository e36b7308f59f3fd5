using System.Collections;
using System.Collections.Generic;
using System.IO;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    /// <summary>
    /// The current schema version of each data type: the highest version among its shipped schemas.
    /// </summary>
    public static class DatabaseVersion
    {
        /// <summary>
        /// Each migratable data type with its current schema version.
        /// </summary>
        public static IDictionary SchemaVersions
        {
            get
            {
                Dictionary<DataType, int> versions = new Dictionary<DataType, int>();
                foreach (DataType dataType in DataMigratationHelper.MigratableDataTypes)
                {
                    versions[dataType] = GetDataSchemaVersion(dataType);
                }
                return versions;
            }
        }

        public static int GetDataSchemaVersion(DataType dataType)
        {
            int version = 0;
            foreach (string schema in Directory.GetFiles(DataDirectoryHelper.SchemaPath(dataType), "*.txt"))
            {
                int fileVersion;
                if (int.TryParse(Path.GetFileNameWithoutExtension(schema), out fileVersion) && fileVersion > version)
                {
                    version = fileVersion;
                }
            }
            return version;
        }
    }
}
