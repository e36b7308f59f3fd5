using System.IO;
using Torrimex.Navsuite.Common;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.Applications.Dialog.SetUp
{
    /// <summary>
    /// This unit's own setup (system language, sticky menu), kept as "name=value" lines in
    /// LocalSetup/Current/LocalSetup.txt under the NSData share.
    /// </summary>
    public class LocalSetupProperties
    {
        #region Private vars
        private static readonly LocalSetupProperties _instance = new LocalSetupProperties();
        #endregion

        public static LocalSetupProperties Instance
        {
            get { return _instance; }
        }

        private static SettingsFile Settings
        {
            // A new SettingsFile is created on every access, so each read goes back to the file
            // and picks up outside changes.
            get { return new SettingsFile(Path.Combine(AppSettingsHelper.NSDataDirectory, Path.Combine("LocalSetup", Path.Combine("Current", "LocalSetup.txt")))); }
        }

        public string SystemLanguage
        {
            // An unset language falls back to LT.DefaultLanguage.
            get { return Settings.Get("SystemLanguage") ?? LT.DefaultLanguage; }
        }

        public bool StickyMenu
        {
            // An unset value means true. A value that is neither "true" nor "false" (in any case)
            // throws FormatException.
            get { return bool.Parse(Settings.Get("StickyMenu") ?? bool.TrueString); }
            set { Settings.Set("StickyMenu", value.ToString()); }
        }
    }
}
