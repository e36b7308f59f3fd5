namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Radar Spoke data: its callers only drive its lifecycle.
    /// </summary>
    public class RadarSpokeHandler : SharedModuleHandler
    {
    }
}
