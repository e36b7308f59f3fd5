namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Vessel Spec data: its callers only drive its lifecycle.
    /// </summary>
    public class VesselSpecHandler : SharedModuleHandler
    {
    }
}
