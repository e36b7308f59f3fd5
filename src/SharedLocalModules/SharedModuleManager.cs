using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Holds the shared module handlers, one of each, created with the class.
    /// </summary>
    public static class SharedModuleManager
    {
        public static UIModeHandler UIModeHandler { get; } = new UIModeHandler();
        public static LeaseHandler LeaseHandler { get; } = new LeaseHandler();
        public static ChartHandler ChartHandler { get; } = new ChartHandler();
        public static Chart3DHandler Chart3DHandler { get; } = new Chart3DHandler();
        public static TrackHandler TrackHandler { get; } = new TrackHandler();
        public static VoyageHandler VoyageHandler { get; } = new VoyageHandler();
        public static UserObjectHandler UserObjectHandler { get; } = new UserObjectHandler();
        public static AnchorHandler AnchorHandler { get; } = new AnchorHandler();
        public static RadarSpokeHandler RadarSpokeHandler { get; } = new RadarSpokeHandler();
        public static RadarHandler RadarHandler { get; } = new RadarHandler();
        public static SounderHandler SounderHandler { get; } = new SounderHandler();
        public static RadarTargetHandler RadarTargetHandler { get; } = new RadarTargetHandler();
        public static RouteHandler RouteHandler { get; } = new RouteHandler();
        public static VesselSpecHandler VesselSpecHandler { get; } = new VesselSpecHandler();
        public static NavSettingsHandler NavSettingsHandler { get; } = new NavSettingsHandler();
        public static SelectionHandler SelectionHandler { get; } = new SelectionHandler();
        public static TidesHandler TidesHandler { get; } = new TidesHandler();
        public static UserNamedDevicesHandler UserNamedDevicesHandler { get; } = new UserNamedDevicesHandler();
        public static AISHandler AISHandler { get; } = new AISHandler();
        public static NMEA2000DataPacketHandler NMEA2000DataPacketHandler { get; } = new NMEA2000DataPacketHandler();
        public static RadarTestPatternGenerator RadarTestPatternGenerator { get; } = new RadarTestPatternGenerator();
        public static WeatherHandler WeatherHandler { get; } = new WeatherHandler();
    }
}
