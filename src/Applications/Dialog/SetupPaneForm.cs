namespace Torrimex.Navsuite.Applications.Dialog
{
    /// <summary>
    /// The setup dialog (SetupDialog page): Quit and Minimise, raising "Setup|Entry"; its menu's
    /// Cancel raises "Setup|Cancel".
    /// </summary>
    public class SetupPaneForm : ButtonMatrixPaneForm
    {
        public SetupPaneForm()
            : base("Setup", SharedUI.ApplicationMenu.SetupDialog)
        {
            AddMatrixButtons(SharedUI.ApplicationMenu.SetupMatrix);
        }
    }
}
