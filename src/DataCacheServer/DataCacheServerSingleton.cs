using System;

namespace Torrimex.Navsuite.DataCacheServer
{
    public class DataCacheServerSingleton
    {
        public static DataCacheServerSingleton Instance { get; } = new DataCacheServerSingleton();
        public void Shutdown()
        {
            throw new NotImplementedException();
        }
    }
}
