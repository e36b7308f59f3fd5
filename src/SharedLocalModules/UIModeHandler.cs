using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Keeps the UI mode (menu or pan) and publishes UIModeChangedEventArgs when asked to notify.
    /// </summary>
    public class UIModeHandler : SharedModuleHandler
    {
        private volatile UIMode _mode = UIMode.Menu;

        /// <summary>
        /// The current mode; setting it does not notify.
        /// </summary>
        public UIMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public void SetMenuModeAndNotify()
        {
            Mode = UIMode.Menu;
            NotifyMode();
        }

        public void SetPaneModeAndNotify()
        {
            Mode = UIMode.Pan;
            NotifyMode();
        }

        public void ToggleMode()
        {
            Mode = Mode == UIMode.Menu ? UIMode.Pan : UIMode.Menu;
            NotifyMode();
        }

        /// <summary>
        /// Publishes the current mode.
        /// </summary>
        public void NotifyMode()
        {
            EventMediatorFacade.Publish(new UIModeChangedEventArgs(Mode));
        }
    }
}
