namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Sounder data: its callers only drive its lifecycle.
    /// </summary>
    public class SounderHandler : SharedModuleHandler
    {
    }
}
