using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// The UI mode changed. Handlers take (UIMode newMode).
    /// </summary>
    public class UIModeChangedEventArgs : PublishableEventArgs
    {
        public UIModeChangedEventArgs(UIMode newMode)
            : base(newMode)
        {
        }
    }
}
