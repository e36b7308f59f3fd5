using Torrimex.Navsuite.DatabaseServer;

namespace Torrimex.Navsuite.RoutesTracks
{
    /// <summary>
    /// Gives the route library its routes from the data proxy.
    /// </summary>
    public class DefaultRouteFactory
    {
        private readonly DatabaseFacade _database;

        public DefaultRouteFactory(object proxy)
        {
            _database = (DatabaseFacade)proxy;
        }

        internal DatabaseFacade Database
        {
            get { return _database; }
        }
    }
}
