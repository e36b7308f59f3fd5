using System;

namespace Torrimex.Navsuite.RoutesTracks
{
    public class DefaultTrackFactory
    {
        public DefaultTrackFactory(object proxy)
        {
        }
    }
}
