namespace Torrimex.Navsuite.Core.Commands
{
    /// <summary>
    /// A command that a server facade executes.
    /// </summary>
    public interface ICommand
    {
        void Execute();
    }
}
