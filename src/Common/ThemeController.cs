using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Torrimex.Navsuite.SharedUI;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The themes of the program, read from Themes/Themes.xml in the static data folder, and the
    /// theme in use; changing it raises ThemeChanged.
    /// </summary>
    public class ThemeController
    {
        private const string DefaultTheme = "Normal";

        private static readonly ThemeController _instance = new ThemeController();

        private readonly XmlDocument _document = new XmlDocument();
        private readonly string _folder;
        private readonly Dictionary<string, Theme> _themes = new Dictionary<string, Theme>();
        private Theme _currentTheme;

        private ThemeController()
        {
            _folder = Path.Combine(AppSettingsHelper.NavsuiteStaticDataDirectory, "Themes");
            _document.Load(Path.Combine(_folder, "Themes.xml"));
            // The palette the user last selected, when one was saved.
            string palette = GUIUserSettingsController.Instance.GetSetting("Palette") ?? DefaultTheme;
            _currentTheme = GetTheme(palette, AppSettingsHelper.FormBorderStyle == System.Windows.Forms.FormBorderStyle.None);
        }

        public static ThemeController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Whether the top menu is shown: the current theme says so.
        /// </summary>
        public static bool TopMenuShouldBeVisible
        {
            get { return _instance.CurrentTheme.TopMenuVisible; }
        }

        public event EventHandler ThemeChanged;

        public Theme CurrentTheme
        {
            get { return _currentTheme; }
            set
            {
                _currentTheme = value;
                EventHandler handler = ThemeChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The theme of the name, for a form with or without a border; each is read once.
        /// </summary>
        public Theme GetTheme(string name, bool borderless)
        {
            string key = name + "|" + borderless;
            Theme theme;
            if (!_themes.TryGetValue(key, out theme))
            {
                XmlElement element = (XmlElement)_document.SelectSingleNode("/Themes/Theme[@name='" + name + "']");
                if (element == null)
                {
                    throw new ArgumentException("No theme named " + name, "name");
                }
                theme = new Theme((XmlElement)_document.SelectSingleNode("/Themes/Shared"), element, _folder);
                _themes[key] = theme;
            }
            return theme;
        }

        /// <summary>
        /// The theme names in the order of the data file.
        /// </summary>
        public string[] GetAvailableThemeList()
        {
            List<string> names = new List<string>();
            foreach (XmlElement element in _document.SelectNodes("/Themes/Theme"))
            {
                names.Add(element.GetAttribute("name"));
            }
            return names.ToArray();
        }
    }
}
