using Torrimex.Navsuite.SharedUI;

namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// Ties a pane to its menu: builds the pane's application menu from the menus data.
    /// </summary>
    public class ControllerBase
    {
        private readonly ApplicationMenu _menu;

        public ControllerBase(PaneBaseControl pane, ApplicationMenu menu)
        {
            Pane = pane;
            _menu = menu;
        }

        protected PaneBaseControl Pane { get; private set; }

        /// <summary>
        /// Hooks the controller to its pane's events; the base controller has none to hear.
        /// </summary>
        public virtual void HookUpEvents()
        {
        }

        /// <summary>
        /// Builds the pane's menu; its buttons are heard by the pane.
        /// </summary>
        public void SetUpApplicationMenu(MenuController menuController)
        {
            Pane.SetApplicationMenu(menuController.GetMenu(_menu, null));
        }

        /// <summary>
        /// Sets up the application's own dialogs; the base controller has none.
        /// </summary>
        public virtual void SetUpDialogs(MenuController menuController)
        {
        }
    }
}
