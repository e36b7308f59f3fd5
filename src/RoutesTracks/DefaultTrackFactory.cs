using Torrimex.Navsuite.DatabaseServer;

namespace Torrimex.Navsuite.RoutesTracks
{
    /// <summary>
    /// Gives the track library its tracks from the data proxy.
    /// </summary>
    public class DefaultTrackFactory
    {
        private readonly DatabaseFacade _database;

        public DefaultTrackFactory(object proxy)
        {
            _database = (DatabaseFacade)proxy;
        }

        internal DatabaseFacade Database
        {
            get { return _database; }
        }
    }
}
