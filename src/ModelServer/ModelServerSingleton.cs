using System;

namespace Torrimex.Navsuite.ModelServer
{
    public class ModelServerSingleton
    {
        public static ModelServerSingleton Instance { get; } = new ModelServerSingleton();
        public void Shutdown()
        {
            throw new NotImplementedException();
        }
    }
}
