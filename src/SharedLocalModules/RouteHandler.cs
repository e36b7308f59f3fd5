namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Route data: its callers only drive its lifecycle.
    /// </summary>
    public class RouteHandler : SharedModuleHandler
    {
    }
}
