namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for NMEA2000Data Packet data: its callers only drive its lifecycle.
    /// </summary>
    public class NMEA2000DataPacketHandler : SharedModuleHandler
    {
    }
}
