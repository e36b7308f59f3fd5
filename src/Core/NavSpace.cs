using System;
using Torrimex.Navsuite.RoutesTracks;
using Torrimex.Navsuite.UserObjects;

namespace Torrimex.Navsuite.Core
{
    public static class NavSpace
    {
        public static object Proxy { get; set; }
        public static DefaultRouteFactory RouteFactory { get; set; }
        public static DefaultTrackFactory TrackFactory { get; set; }
        public static DefaultTrackFilterFactory TrackFilterFactory { get; set; }
        public static UserObjectManager UserObjectManager { get; set; }
        public static RouteLib RouteLib { get; set; }
        public static TrackLib TrackLib { get; set; }
        public static void CleanUp()
        {
            throw new NotImplementedException();
        }
    }
}
