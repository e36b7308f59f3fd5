using System;

namespace Torrimex.Navsuite.Common
{
    public class ThemeController
    {
        public static ThemeController Instance { get; } = new ThemeController();
        public static bool TopMenuShouldBeVisible { get; set; }
        public Theme CurrentTheme { get; set; }
        public event EventHandler ThemeChanged;
        public Theme GetTheme(string name, bool borderless)
        {
            throw new NotImplementedException();
        }
        public string[] GetAvailableThemeList()
        {
            throw new NotImplementedException();
        }
    }
}
