namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// This node's radar server object; only its lifecycle is used.
    /// </summary>
    public class RadarServerSingleton
    {
        private static readonly RadarServerSingleton _instance = new RadarServerSingleton();

        public static RadarServerSingleton Instance
        {
            get { return _instance; }
        }

        public void Shutdown()
        {
        }
    }
}
