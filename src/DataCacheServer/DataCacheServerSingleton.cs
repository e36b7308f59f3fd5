namespace Torrimex.Navsuite.DataCacheServer
{
    /// <summary>
    /// This node's data cache server object; only its lifecycle is used.
    /// </summary>
    public class DataCacheServerSingleton
    {
        private static readonly DataCacheServerSingleton _instance = new DataCacheServerSingleton();

        public static DataCacheServerSingleton Instance
        {
            get { return _instance; }
        }

        public bool IsShutDown { get; private set; }

        public void Shutdown()
        {
            IsShutDown = true;
        }
    }
}
