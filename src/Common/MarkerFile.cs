using System.IO;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// A named marker file in the data share's Markers folder; it may hold a line of text.
    /// </summary>
    public class MarkerFile
    {
        private readonly string _path;

        public MarkerFile(string name)
        {
            _path = Path.Combine(DataDirectoryHelper.MarkersPath, name);
        }

        public bool Exists
        {
            get { return File.Exists(_path); }
        }

        public string Contents()
        {
            return File.ReadAllText(_path).Trim();
        }

        public void Create()
        {
            Create(string.Empty);
        }

        public void Create(string contents)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, contents);
        }

        public void Delete()
        {
            if (Exists)
            {
                File.Delete(_path);
            }
        }
    }
}
