using System;

namespace Torrimex.Navsuite.ModelServer
{
    public static class ModelServer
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
