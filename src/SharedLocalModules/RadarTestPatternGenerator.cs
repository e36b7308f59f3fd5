namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Radar Test Pattern Generator data: its callers only drive its lifecycle.
    /// </summary>
    public class RadarTestPatternGenerator : SharedModuleHandler
    {
    }
}
