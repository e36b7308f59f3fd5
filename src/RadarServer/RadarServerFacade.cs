using System;

namespace Torrimex.Navsuite.RadarServer
{
    public static class RadarServerFacade
    {
        public static void RefreshProxy()
        {
            throw new NotImplementedException();
        }
        public static void InvalidateProxy()
        {
            throw new NotImplementedException();
        }
    }
}
