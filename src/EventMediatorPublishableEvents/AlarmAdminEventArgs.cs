using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// Asks the main window to show or hide the alarm log.
    /// </summary>
    public class AlarmAdminEventArgs : PublishableEventArgs
    {
    }
}
