namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Radar Target data: its callers only drive its lifecycle.
    /// </summary>
    public class RadarTargetHandler : SharedModuleHandler
    {
    }
}
