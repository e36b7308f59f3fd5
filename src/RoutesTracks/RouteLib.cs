using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.RoutesTracks
{
    /// <summary>
    /// The routes, kept as records in Routes.txt of the Routes data.
    /// </summary>
    public class RouteLib
    {
        internal const string RoutesFile = "Routes.txt";

        /// <summary>
        /// False while the route data is being replaced, so nothing is written over it.
        /// </summary>
        public bool FlushEnabled { get; set; } = true;

        /// <summary>
        /// Reads the routes; a file that is not records of "field=value" lines fails the load.
        /// </summary>
        public void Load(DefaultRouteFactory factory)
        {
            factory.Database.ReadRecords(DataType.Routes, RoutesFile);
        }
    }
}
