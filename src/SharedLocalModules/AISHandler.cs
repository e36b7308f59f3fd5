namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for AIS data: its callers only drive its lifecycle.
    /// </summary>
    public class AISHandler : SharedModuleHandler
    {
    }
}
