namespace Torrimex.Navsuite.SharedUI
{
    /// <summary>
    /// The menus of the menus data file, by name.
    /// </summary>
    public enum ApplicationMenu
    {
        StartPane,
        Alarms,
        PlainPane,
        ChartPane,
        ChangePaneDialog,
        ChangePaneMatrix,
        DisplayDialog,
        SetupDialog,
        SetupMatrix
    }
}
