using Torrimex.Navsuite.Core.Commands;

namespace Torrimex.Navsuite.ModelServer
{
    /// <summary>
    /// The way to the master's model server. Commands are executed in-process; the proxy is a
    /// state that RefreshProxy sets and InvalidateProxy clears.
    /// </summary>
    public static class ModelServerFacade
    {
        public static bool ProxyValid { get; private set; }

        /// <summary>
        /// Executes the command locally; waitForCompletion is met since the call is synchronous.
        /// </summary>
        public static void ExecuteCommand(ICommand command, bool waitForCompletion)
        {
            command.Execute();
        }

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
