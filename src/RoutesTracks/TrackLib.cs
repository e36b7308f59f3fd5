using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.RoutesTracks
{
    /// <summary>
    /// The tracks, kept as records in Tracks.txt of the Tracks data.
    /// </summary>
    public class TrackLib
    {
        internal const string TracksFile = "Tracks.txt";

        /// <summary>
        /// True while the data is being replaced, so no track command runs over it.
        /// </summary>
        public static bool DisableTrackCommands { get; set; }

        /// <summary>
        /// Reads the tracks; a file that is not records of "field=value" lines fails the load.
        /// </summary>
        public void Load(DefaultTrackFactory factory)
        {
            factory.Database.ReadRecords(DataType.Tracks, TracksFile);
        }
    }
}
