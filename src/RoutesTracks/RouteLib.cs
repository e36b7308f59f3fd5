using System;

namespace Torrimex.Navsuite.RoutesTracks
{
    public class RouteLib
    {
        public void Load(DefaultRouteFactory factory)
        {
            throw new NotImplementedException();
        }
        public bool FlushEnabled { get; set; }
    }
}
