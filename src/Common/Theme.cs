using System;
using System.Drawing;

namespace Torrimex.Navsuite.Common
{
    public class Theme
    {
        public string Name { get; set; }
        public bool TopMenuVisible { get; set; }
        public Size GetSize(ThemeSize size)
        {
            throw new NotImplementedException();
        }
        public Point GetLocation(ThemeLocation location)
        {
            throw new NotImplementedException();
        }
        public Image GetImage(string key)
        {
            throw new NotImplementedException();
        }
        public Color GetColor(string key)
        {
            throw new NotImplementedException();
        }
        public Font GetFont(string key)
        {
            throw new NotImplementedException();
        }
    }
}
