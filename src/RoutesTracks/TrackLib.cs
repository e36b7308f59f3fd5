using System;

namespace Torrimex.Navsuite.RoutesTracks
{
    public class TrackLib
    {
        public static bool DisableTrackCommands { get; set; }
        public void Load(DefaultTrackFactory factory)
        {
            throw new NotImplementedException();
        }
    }
}
