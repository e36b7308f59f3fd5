using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// One display theme (Dim, Normal, Bright): images, colours, fonts, sizes and locations by
    /// key, read from the themes data file by ThemeController.
    /// </summary>
    public class Theme
    {
        #region Fields

        private readonly string _folder;
        private readonly Dictionary<string, string> _imageFiles = new Dictionary<string, string>();
        private readonly Dictionary<string, Image> _images = new Dictionary<string, Image>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Font> _fonts = new Dictionary<string, Font>();
        private readonly Dictionary<string, Size> _sizes = new Dictionary<string, Size>();
        private readonly Dictionary<string, Point> _locations = new Dictionary<string, Point>();

        #endregion

        /// <summary>
        /// Builds a theme from the shared entries and then the theme's own element; image files
        /// are relative to the folder of the data file.
        /// </summary>
        internal Theme(XmlElement shared, XmlElement theme, string folder)
        {
            // A topMenuVisible attribute that is missing or not a boolean throws.
            _folder = folder;
            Name = theme.GetAttribute("name");
            TopMenuVisible = bool.Parse(theme.GetAttribute("topMenuVisible"));
            // Shared entries are read first, so the theme's own entries override those with the
            // same key.
            Read(shared);
            Read(theme);
        }

        public string Name { get; private set; }

        public bool TopMenuVisible { get; private set; }

        #region Lookups

        public Size GetSize(ThemeSize size)
        {
            // The key is the enum member's name. An undefined key throws KeyNotFoundException.
            return _sizes[size.ToString()];
        }

        public Point GetLocation(ThemeLocation location)
        {
            return _locations[location.ToString()];
        }

        /// <summary>
        /// The image of the key, loaded from its file on first use.
        /// </summary>
        public Image GetImage(string key)
        {
            Image image;
            // Each image is loaded once and then kept for the life of the theme.
            if (!_images.TryGetValue(key, out image))
            {
                using (Stream stream = File.OpenRead(Path.Combine(_folder, _imageFiles[key])))
                {
                    image = new Bitmap(stream);
                }
                _images[key] = image;
            }
            return image;
        }

        public Color GetColor(string key)
        {
            return _colors[key];
        }

        public Font GetFont(string key)
        {
            return _fonts[key];
        }

        #endregion

        #region Reading

        private void Read(XmlElement element)
        {
            // Only child elements are read. Unknown element names are ignored.
            foreach (XmlElement entry in element.SelectNodes("*"))
            {
                string key = entry.GetAttribute("key");
                switch (entry.Name)
                {
                    case "Image":
                        // Data files use "/" in paths, so the paths work with either separator.
                        _imageFiles[key] = entry.GetAttribute("file").Replace('/', Path.DirectorySeparatorChar);
                        break;
                    case "Color":
                        // FromHtml takes values such as "#FF8000" or a named colour.
                        _colors[key] = ColorTranslator.FromHtml(entry.GetAttribute("value"));
                        break;
                    case "Font":
                        _fonts[key] = new Font(entry.GetAttribute("family"), Number(entry, "size"),
                            (FontStyle)Enum.Parse(typeof(FontStyle), entry.GetAttribute("style")));
                        break;
                    case "Size":
                        // Fractions are truncated, so a width of "12.7" gives 12.
                        _sizes[key] = new Size((int)Number(entry, "width"), (int)Number(entry, "height"));
                        break;
                    case "Location":
                        _locations[key] = new Point((int)Number(entry, "x"), (int)Number(entry, "y"));
                        break;
                }
            }
        }

        private static float Number(XmlElement entry, string name)
        {
            // Parsing uses the invariant culture, so "10.5" reads the same in every locale.
            return float.Parse(entry.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
