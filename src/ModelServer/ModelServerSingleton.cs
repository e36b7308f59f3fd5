namespace Torrimex.Navsuite.ModelServer
{
    /// <summary>
    /// This node's model server object; only its lifecycle is used.
    /// </summary>
    public class ModelServerSingleton
    {
        private static readonly ModelServerSingleton _instance = new ModelServerSingleton();

        public static ModelServerSingleton Instance
        {
            get { return _instance; }
        }

        public void Shutdown()
        {
        }
    }
}
