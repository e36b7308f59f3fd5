using System.IO;
using Torrimex.Navsuite.Common;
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

        private static SettingsFile Settings
        {
            get { return new SettingsFile(Path.Combine(DataDirectoryHelper.GUIUserSettingsPath, "GUIUserSettings.txt")); }
        }

        /// <summary>
        /// The saved value of the setting, or null when it was never saved.
        /// </summary>
        public string GetSetting(string name)
        {
            return Settings.Get(name);
        }

        public void SaveSetting(string name, string value)
        {
            Settings.Set(name, value);
        }
    }
}
