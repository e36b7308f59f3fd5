using System;

namespace Torrimex.Navsuite.RoutesTracks
{
    public class DefaultRouteFactory
    {
        public DefaultRouteFactory(object proxy)
        {
        }
    }
}
