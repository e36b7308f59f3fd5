using System.Collections.Generic;
using System.IO;

namespace Torrimex.Navsuite.DatabaseServer
{
    /// <summary>
    /// A data file of records: one "field=value" a line, records separated by a blank line,
    /// lines starting with '#' ignored.
    /// </summary>
    internal static class DataFile
    {
        /// <summary>
        /// Reads the records; a line that is not "field=value" throws InvalidDataException.
        /// </summary>
        public static List<Dictionary<string, string>> Read(string path)
        {
            List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();
            Dictionary<string, string> record = null;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length == 0)
                {
                    record = null;
                    continue;
                }
                if (line.StartsWith("#"))
                {
                    continue;
                }

                int split = line.IndexOf('=');
                if (split <= 0)
                {
                    throw new InvalidDataException(string.Format("{0}: \"{1}\" is not field=value", Path.GetFileName(path), line));
                }
                if (record == null)
                {
                    record = new Dictionary<string, string>();
                    records.Add(record);
                }
                record[line.Substring(0, split)] = line.Substring(split + 1);
            }
            return records;
        }

        public static void Write(string path, IEnumerable<Dictionary<string, string>> records)
        {
            List<string> lines = new List<string>();
            foreach (Dictionary<string, string> record in records)
            {
                foreach (KeyValuePair<string, string> field in record)
                {
                    lines.Add(field.Key + "=" + field.Value);
                }
                lines.Add(string.Empty);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines.ToArray());
        }
    }
}
