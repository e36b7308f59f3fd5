namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Nav Settings data: its callers only drive its lifecycle.
    /// </summary>
    public class NavSettingsHandler : SharedModuleHandler
    {
    }
}
