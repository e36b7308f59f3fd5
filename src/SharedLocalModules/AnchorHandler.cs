namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Anchor data: its callers only drive its lifecycle.
    /// </summary>
    public class AnchorHandler : SharedModuleHandler
    {
    }
}
