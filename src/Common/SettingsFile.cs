using System.Collections.Generic;
using System.IO;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// A settings file of "name=value" lines (spaces around the name and the value are ignored).
    /// </summary>
    public class SettingsFile
    {
        private readonly string _path;

        public SettingsFile(string path)
        {
            _path = path;
        }

        /// <summary>
        /// The saved value of the setting, or null when it was never saved.
        /// </summary>
        public string Get(string name)
        {
            string value;
            // The file is read on every call. A missing file gives null.
            return Load().TryGetValue(name, out value) ? value : null;
        }

        public void Set(string name, string value)
        {
            // Locking on the type serialises writes from every instance in this process, not from
            // other processes.
            lock (typeof(SettingsFile))
            {
                Dictionary<string, string> settings = Load();
                settings[name] = value;
                List<string> lines = new List<string>();
                // The rewrite drops lines that were skipped on load and writes names with the
                // spaces around them trimmed.
                foreach (KeyValuePair<string, string> setting in settings)
                {
                    lines.Add(setting.Key + "=" + setting.Value);
                }
                // The folder is created on the first save if it does not exist.
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllLines(_path, lines.ToArray());
            }
        }

        private Dictionary<string, string> Load()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            if (File.Exists(_path))
            {
                foreach (string line in File.ReadAllLines(_path))
                {
                    int split = line.IndexOf('=');
                    // Lines without "=" or with nothing before it are skipped. For a repeated
                    // name, the last line wins.
                    if (split > 0)
                    {
                        settings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                    }
                }
            }
            return settings;
        }
    }
}
