using System;

namespace Torrimex.Navsuite.RoutesTracks
{
    public class DefaultTrackFilterFactory
    {
        public DefaultTrackFilterFactory()
        {
        }
    }
}
