namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for User Named Devices data: its callers only drive its lifecycle.
    /// </summary>
    public class UserNamedDevicesHandler : SharedModuleHandler
    {
    }
}
