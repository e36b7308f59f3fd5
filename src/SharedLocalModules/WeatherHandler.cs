namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for Weather data: its callers only drive its lifecycle.
    /// </summary>
    public class WeatherHandler : SharedModuleHandler
    {
    }
}
