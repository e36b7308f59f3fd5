namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Track data: its callers only drive its lifecycle.
    /// </summary>
    public class TrackHandler : SharedModuleHandler
    {
    }
}
