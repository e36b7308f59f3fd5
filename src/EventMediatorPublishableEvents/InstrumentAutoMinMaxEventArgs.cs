using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// Asks the main window to toggle the active instrument pane between maximised and normal.
    /// </summary>
    public class InstrumentAutoMinMaxEventArgs : PublishableEventArgs
    {
    }
}
