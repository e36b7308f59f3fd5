using System.Collections.Generic;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.RoutesTracks
{
    /// <summary>
    /// The routes, kept as records in Routes.txt of the Routes data.
    /// </summary>
    public class RouteLib
    {
        internal const string RoutesFile = "Routes.txt";

        private List<Dictionary<string, string>> _routes = new List<Dictionary<string, string>>();

        /// <summary>
        /// False while the route data is being replaced, so nothing is written over it.
        /// </summary>
        public bool FlushEnabled { get; set; } = true;

        public IList<Dictionary<string, string>> Routes
        {
            get { return _routes; }
        }

        public void Load(DefaultRouteFactory factory)
        {
            _routes = factory.Database.ReadRecords(DataType.Routes, RoutesFile);
        }
    }
}
