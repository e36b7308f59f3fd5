using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Typed reads of the program's appSettings (App.config); each property reads the key of its
    /// own name, and a missing key gives the default shown.
    /// </summary>
    public static class AppSettingsHelper
    {
        #region Private helpers

        /// <summary>
        /// An empty value counts as missing and gives the default.
        /// </summary>
        private static string GetString(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private static bool GetBool(string key, bool defaultValue)
        {
            // bool.Parse ignores case but throws FormatException on anything other than true or
            // false.
            return bool.Parse(GetString(key, defaultValue.ToString()));
        }

        private static int GetInt(string key, int defaultValue)
        {
            // The invariant culture is used both to format the default and to parse, so the value
            // round-trips in any locale.
            return int.Parse(GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }

        private static T GetEnum<T>(string key, T defaultValue)
        {
            // The name is matched ignoring case. An unknown name throws ArgumentException.
            return (T)Enum.Parse(typeof(T), GetString(key, defaultValue.ToString()), true);
        }

        #endregion

        #region Folders

        /// <summary>
        /// The program's static data folder (themes, pages, cursors, default files); a relative
        /// setting is taken from the program's folder.
        /// </summary>
        public static string NavsuiteStaticDataDirectory
        {
            // Path.Combine lets an absolute setting replace the program folder. The default gives
            // the "Data" folder under the program folder.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetString("NavsuiteStaticDataDirectory", "Data")); }
        }

        /// <summary>
        /// The local folder of the NSData share.
        /// </summary>
        public static string NSDataDirectory
        {
            get { return Toolkit.NetworkTools.NetworkShareMapper.GetLocalDirectory(GetString("NSData_Share", "NSData")); }
        }

        #endregion

        #region Settings

        /// <summary>
        /// These values are not cached; each access reads the appSettings again.
        /// </summary>
        public static string ImageResourceBasePath { get { return GetString("ImageResourceBasePath", "Torrimex.Navsuite.Images"); } }
        public static int AutoRetryStartup { get { return GetInt("AutoRetryStartup", 30); } }
        public static int NodeStatusNotificationPeriod { get { return GetInt("NodeStatusNotificationPeriod", 5000); } }
        public static ProductCode Product { get { return GetEnum("Product", ProductCode.Standard); } }
        public static int ScreenSizeInches { get { return GetInt("ScreenSizeInches", 15); } }
        public static string DPM800x600 { get { return GetString("DPM800x600", "0"); } }
        public static string DPM1024x768 { get { return GetString("DPM1024x768", "0"); } }
        public static string DPM1280x1024 { get { return GetString("DPM1280x1024", "0"); } }
        public static bool ShowTermsAndConditions { get { return GetBool("ShowTermsAndConditions", false); } }
        public static bool ShowDataSourceSelectionNeeded { get { return GetBool("ShowDataSourceSelectionNeeded", false); } }
        public static bool IgnoreOP30 { get { return GetBool("IgnoreOP30", false); } }
        public static bool AlwaysUseOP30 { get { return GetBool("AlwaysUseOP30", false); } }
        public static bool IsMouseConnected { get { return GetBool("IsMouseConnected", true); } }
        public static bool IgnorePegasus { get { return GetBool("IgnorePegasus", false); } }
        public static bool AlarmManagerOn { get { return GetBool("AlarmManagerOn", true); } }
        public static bool WeatherDataErasingEnabled { get { return GetBool("WeatherDataErasingEnabled", false); } }
        public static string PowerDown { get { return GetString("PowerDown", "No"); } }
        public static bool ShowSplashImage { get { return GetBool("ShowSplashImage", true); } }
        public static bool EnableCursorHiding { get { return GetBool("EnableCursorHiding", false); } }
        public static string ChannelDumpFilter { get { return GetString("ChannelDumpFilter", ".*"); } }
        public static bool ShowDiagnostics { get { return GetBool("ShowDiagnostics", false); } }
        public static bool DebugBacklight { get { return GetBool("DebugBacklight", false); } }
        public static bool PowerDownAll { get { return GetBool("PowerDownAll", false); } }
        public static FormBorderStyle FormBorderStyle { get { return GetEnum("FormBorderStyle", FormBorderStyle.None); } }
        public static int PanZoneSize { get { return GetInt("PanZoneSize", 20); } }
        public static int BumpZoneSize { get { return GetInt("BumpZoneSize", 10); } }
        public static string PreLoadApplicationList { get { return GetString("PreLoadApplicationList", string.Empty); } }

        /// <summary>
        /// True when the feature code is one of the comma-separated codes of the Features setting.
        /// </summary>
        public static bool Feature(string featureCode)
        {
            // Codes are trimmed, then compared exactly and case-sensitively. For example, "A, B"
            // contains "B" but not "b".
            foreach (string code in GetString("Features", string.Empty).Split(','))
            {
                if (code.Trim() == featureCode)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
