using System.IO;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for tides; its data lives in the tides file of the data folder.
    /// </summary>
    public class TidesHandler : SharedModuleHandler
    {
        public static string TidesFilePath
        {
            get { return Path.Combine(AppSettingsHelper.NSDataDirectory, "Tides.dat"); }
        }

        public void DeleteTidesFile()
        {
            if (File.Exists(TidesFilePath))
            {
                File.Delete(TidesFilePath);
            }
        }
    }
}
