using System;

namespace Torrimex.Navsuite.RadarServer
{
    public class RadarServerSingleton
    {
        public static RadarServerSingleton Instance { get; } = new RadarServerSingleton();
        public void Shutdown()
        {
            throw new NotImplementedException();
        }
    }
}
