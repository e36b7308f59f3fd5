namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Lease data: its callers only drive its lifecycle.
    /// </summary>
    public class LeaseHandler : SharedModuleHandler
    {
    }
}
