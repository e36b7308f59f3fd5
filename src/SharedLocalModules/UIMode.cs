namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Menu: keys and cursor work the menus. Pan: they work the pane (the menu may hide).
    /// </summary>
    public enum UIMode
    {
        Menu,
        Pan
    }
}
