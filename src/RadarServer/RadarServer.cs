using System;

namespace Torrimex.Navsuite.RadarServer
{
    public static class RadarServer
    {
        public static void Start()
        {
            throw new NotImplementedException();
        }
        public static void Stop()
        {
            throw new NotImplementedException();
        }
    }
}
