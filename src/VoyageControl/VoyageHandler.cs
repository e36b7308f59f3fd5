using Torrimex.Navsuite.SharedLocalModules;

namespace Torrimex.Navsuite.VoyageControl
{
    /// <summary>
    /// Shared module handler for the voyage: holds the vessel's position.
    /// </summary>
    public class VoyageHandler : SharedModuleHandler
    {
        public object Position { get; set; }
    }
}
