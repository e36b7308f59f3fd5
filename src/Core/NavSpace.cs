using Torrimex.Navsuite.DatabaseServer;
using Torrimex.Navsuite.RoutesTracks;
using Torrimex.Navsuite.UserObjects;

namespace Torrimex.Navsuite.Core
{
    /// <summary>
    /// The logical navigation database of the master: the data proxy, the factories, the route
    /// and track libraries and the user object (mark) manager.
    /// </summary>
    public static class NavSpace
    {
        private static RouteLib _routeLib = new RouteLib();
        private static TrackLib _trackLib = new TrackLib();

        /// <summary>
        /// The in-process data proxy: the local database.
        /// </summary>
        public static object Proxy
        {
            get { return DatabaseFacade.Instance; }
        }

        public static DefaultRouteFactory RouteFactory { get; set; }
        public static DefaultTrackFactory TrackFactory { get; set; }
        public static DefaultTrackFilterFactory TrackFilterFactory { get; set; }
        public static UserObjectManager UserObjectManager { get; set; }

        public static RouteLib RouteLib
        {
            get { return _routeLib; }
        }

        public static TrackLib TrackLib
        {
            get { return _trackLib; }
        }

        /// <summary>
        /// Releases the factories, the user object manager and the loaded routes and tracks.
        /// </summary>
        public static void CleanUp()
        {
            RouteFactory = null;
            TrackFactory = null;
            TrackFilterFactory = null;
            UserObjectManager = null;
            _routeLib = new RouteLib();
            _trackLib = new TrackLib();
        }
    }
}
