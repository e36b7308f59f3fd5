namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// The way to the master's radar server: a proxy state that RefreshProxy sets and
    /// InvalidateProxy clears.
    /// </summary>
    public static class RadarServerFacade
    {
        public static bool ProxyValid { get; private set; }

        public static void RefreshProxy()
        {
            ProxyValid = true;
        }

        public static void InvalidateProxy()
        {
            ProxyValid = false;
        }
    }
}
