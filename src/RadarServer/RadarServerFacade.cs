namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// The way to the master's radar server; commands run in-process, so there is no proxy to
    /// refresh or invalidate.
    /// </summary>
    public static class RadarServerFacade
    {
        public static void RefreshProxy()
        {
        }

        public static void InvalidateProxy()
        {
        }
    }
}
