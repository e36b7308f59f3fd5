namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Owner of the named events shared with other processes; only its lifecycle is used.
    /// </summary>
    public class NamedEventHandler
    {
        private static readonly NamedEventHandler _instance = new NamedEventHandler();

        public static NamedEventHandler Instance
        {
            get { return _instance; }
        }

        public void Shutdown()
        {
        }
    }
}
