using System.IO;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.DatabaseServer;

namespace Torrimex.Navsuite.DataCommon
{
    /// <summary>
    /// Paths of the data under the NSData share, and of the defaults shipped in the program's
    /// static data folder.
    /// </summary>
    public static class DataDirectoryHelper
    {
        private static string Data(string name)
        {
            return Path.Combine(AppSettingsHelper.NSDataDirectory, name);
        }

        private static string Default(string name)
        {
            return Path.Combine(AppSettingsHelper.NavsuiteStaticDataDirectory, name);
        }

        public static string TranslationsPath { get { return Data("Translations"); } }
        public static string TranslationsDefaultPath { get { return Default("Translations"); } }
        public static string NodeConfigPath { get { return Data("NodeConfig"); } }
        public static string NodeConfigDefaultPath { get { return Default("NodeConfig"); } }
        public static string WeatherConfigPath { get { return Data("WeatherConfig"); } }
        public static string WeatherConfigDefaultPath { get { return Default("WeatherConfig"); } }
        public static string WeatherDataPath { get { return Data("WeatherData"); } }
        public static string MarkersPath { get { return Data("Markers"); } }
        public static string GUIUserSettingsPath { get { return Path.Combine(Data("GUIUserSettings"), "Current"); } }
        public static string DataMigrationLogPath { get { return Data("DataMigration.log"); } }

        /// <summary>
        /// The shipped folder of the data type's schemas, one "&lt;version&gt;.txt" file per version.
        /// </summary>
        public static string SchemaPath(DataType dataType)
        {
            return Path.Combine(Default("Schemas"), dataType.ToString());
        }

        /// <summary>
        /// The shipped factory default files of the data type, for its current schema version.
        /// </summary>
        public static string FactoryDefaultsPath(DataType dataType)
        {
            return Path.Combine(Default("FactoryDefaults"), dataType.ToString());
        }

        /// <summary>
        /// The folder holding one sub-folder per schema version of the data type.
        /// </summary>
        public static string CurrentPath(DataType dataType)
        {
            return Path.Combine(Data(dataType.ToString()), "Current");
        }

        /// <summary>
        /// The data type's folder for the current schema version.
        /// </summary>
        public static string CurrentSchemaCurrentPath(DataType dataType)
        {
            return Path.Combine(CurrentPath(dataType), DatabaseVersion.GetDataSchemaVersion(dataType).ToString());
        }
    }
}
