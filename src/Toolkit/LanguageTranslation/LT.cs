using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Toolkit.LanguageTranslation
{
    /// <summary>
    /// Translations of the current language, read from "{language}.txt" in the translations
    /// folder: one "key=translation" a line. A key with no translation is shown as it is; Get
    /// also logs it, GetOptional does not.
    /// </summary>
    public static class LT
    {
        #region Private vars
        private static Dictionary<string, string> _translations = new Dictionary<string, string>();
        private static string _language = DefaultLanguage;
        #endregion

        public static string DefaultLanguage
        {
            get { return "English"; }
        }

        public static void Initialize(string translationsPath, string language)
        {
            _language = string.IsNullOrEmpty(language) ? DefaultLanguage : language;
            Dictionary<string, string> translations = new Dictionary<string, string>();
            string file = GetLanguageSpecificFilePath("{0}.txt", translationsPath);
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int split = line.IndexOf('=');
                    if (split > 0)
                    {
                        translations[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
            }
            _translations = translations;
        }

        public static string Get(string key)
        {
            if (key == null || !_translations.ContainsKey(key))
            {
                TraceLogFilter.Default.WriteLine(TraceLevel.Verbose, "No {0} translation for '{1}'", _language, key);
            }
            return GetOptional(key);
        }

        public static string GetOptional(string key)
        {
            string translation;
            return key != null && _translations.TryGetValue(key, out translation) ? translation : key;
        }

        /// <summary>
        /// The file of the pattern for the current language, or for the default language when
        /// the current one has no such file.
        /// </summary>
        public static string GetLanguageSpecificFilePath(string fileNamePattern, string directory)
        {
            string path = Path.Combine(directory, String.Format(fileNamePattern, _language));
            if (!File.Exists(path))
            {
                path = Path.Combine(directory, String.Format(fileNamePattern, DefaultLanguage));
            }
            return path;
        }
    }
}
