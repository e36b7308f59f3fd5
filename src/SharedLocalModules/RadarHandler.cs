namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Radar data: its callers only drive its lifecycle.
    /// </summary>
    public class RadarHandler : SharedModuleHandler
    {
    }
}
