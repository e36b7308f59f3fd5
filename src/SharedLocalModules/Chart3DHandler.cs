namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Chart3D data: its callers only drive its lifecycle.
    /// </summary>
    public class Chart3DHandler : SharedModuleHandler
    {
    }
}
