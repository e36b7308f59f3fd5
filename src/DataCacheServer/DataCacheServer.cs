using System;

namespace Torrimex.Navsuite.DataCacheServer
{
    public static class DataCacheServer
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
