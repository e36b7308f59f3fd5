using System;
using System.Collections.Generic;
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

        private static string SettingsFile
        {
            get { return Path.Combine(AppSettingsHelper.NSDataDirectory, Path.Combine("LocalSetup", Path.Combine("Current", "LocalSetup.txt"))); }
        }

        public string SystemLanguage
        {
            get { return Read("SystemLanguage", LT.DefaultLanguage); }
        }

        public bool StickyMenu
        {
            get { return bool.Parse(Read("StickyMenu", bool.TrueString)); }
            set { Write("StickyMenu", value.ToString()); }
        }

        #region Private helpers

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

        private string Read(string name, string defaultValue)
        {
            string value;
            return Load().TryGetValue(name, out value) ? value : defaultValue;
        }

        private void Write(string name, string value)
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

        #endregion
    }
}
