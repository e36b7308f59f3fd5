using System.Collections.Generic;
using System.IO;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DatabaseServer
{
    /// <summary>
    /// One schema version of a data type, read from the shipped "Schemas/&lt;Type&gt;/&lt;version&gt;.txt":
    /// one "file|field=default" line per required field of each data file.
    /// </summary>
    internal class DataSchema
    {
        private readonly Dictionary<string, Dictionary<string, string>> _files = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// The schema of that version, or null when none ships.
        /// </summary>
        public static DataSchema Load(DataType dataType, int version)
        {
            string path = Path.Combine(DataDirectoryHelper.SchemaPath(dataType), version + ".txt");
            if (!File.Exists(path))
            {
                return null;
            }

            DataSchema schema = new DataSchema();
            foreach (Dictionary<string, string> record in DataFile.Read(path))
            {
                foreach (KeyValuePair<string, string> line in record)
                {
                    string[] fileAndField = line.Key.Split('|');
                    if (!schema._files.ContainsKey(fileAndField[0]))
                    {
                        schema._files[fileAndField[0]] = new Dictionary<string, string>();
                    }
                    schema._files[fileAndField[0]][fileAndField[1]] = line.Value;
                }
            }
            return schema;
        }

        public IEnumerable<string> Files
        {
            get { return _files.Keys; }
        }

        /// <summary>
        /// The required fields of the file, each with its default value.
        /// </summary>
        public Dictionary<string, string> Fields(string file)
        {
            return _files[file];
        }
    }
}
