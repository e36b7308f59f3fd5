using System.Collections.Generic;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.RoutesTracks
{
    /// <summary>
    /// The tracks, kept as records in Tracks.txt of the Tracks data.
    /// </summary>
    public class TrackLib
    {
        internal const string TracksFile = "Tracks.txt";

        private List<Dictionary<string, string>> _tracks = new List<Dictionary<string, string>>();

        /// <summary>
        /// True while the data is being replaced, so no track command runs over it.
        /// </summary>
        public static bool DisableTrackCommands { get; set; }

        public IList<Dictionary<string, string>> Tracks
        {
            get { return _tracks; }
        }

        public void Load(DefaultTrackFactory factory)
        {
            _tracks = factory.Database.ReadRecords(DataType.Tracks, TracksFile);
        }
    }
}
