namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Selection data: its callers only drive its lifecycle.
    /// </summary>
    public class SelectionHandler : SharedModuleHandler
    {
    }
}
