using System.Collections.Generic;
using System.IO;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.SharedUI
{
    /// <summary>
    /// The user's GUI settings (e.g. "Palette"), kept as "name=value" lines in
    /// GUIUserSettings/Current/GUIUserSettings.txt under the NSData share.
    /// </summary>
    public class GUIUserSettingsController
    {
        private static readonly GUIUserSettingsController _instance = new GUIUserSettingsController();

        public static GUIUserSettingsController Instance
        {
            get { return _instance; }
        }

        private static string SettingsFile
        {
            get { return Path.Combine(DataDirectoryHelper.GUIUserSettingsPath, "GUIUserSettings.txt"); }
        }

        /// <summary>
        /// The saved value of the setting, or null when it was never saved.
        /// </summary>
        public string GetSetting(string name)
        {
            string value;
            return Load().TryGetValue(name, out value) ? value : null;
        }

        public void SaveSetting(string name, string value)
        {
            lock (this)
            {
                Dictionary<string, string> settings = Load();
                settings[name] = value;
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> setting in settings)
                {
                    lines.Add(setting.Key + "=" + setting.Value);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
                File.WriteAllLines(SettingsFile, lines.ToArray());
            }
        }

        private static Dictionary<string, string> Load()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            if (File.Exists(SettingsFile))
            {
                foreach (string line in File.ReadAllLines(SettingsFile))
                {
                    int split = line.IndexOf('=');
                    if (split > 0)
                    {
                        settings[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
            }
            return settings;
        }
    }
}
