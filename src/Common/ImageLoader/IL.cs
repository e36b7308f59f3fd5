using System.Drawing;
using System.IO;
using System.Reflection;

namespace Torrimex.Navsuite.Common.ImageLoader
{
    /// <summary>
    /// Loads the images embedded in the program by their resource names.
    /// </summary>
    public static class IL
    {
        public static Bitmap GetBitmap(string resourceName)
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                throw new FileNotFoundException("No image resource " + resourceName, resourceName);
            }
            return new Bitmap(stream);
        }
    }
}
