using System;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.SharedLocalModules
{
    public static class SharedModuleManager
    {
        public static UIModeHandler UIModeHandler { get; set; }
        public static LeaseHandler LeaseHandler { get; set; }
        public static ChartHandler ChartHandler { get; set; }
        public static Chart3DHandler Chart3DHandler { get; set; }
        public static TrackHandler TrackHandler { get; set; }
        public static VoyageHandler VoyageHandler { get; set; }
        public static UserObjectHandler UserObjectHandler { get; set; }
        public static AnchorHandler AnchorHandler { get; set; }
        public static RadarSpokeHandler RadarSpokeHandler { get; set; }
        public static RadarHandler RadarHandler { get; set; }
        public static SounderHandler SounderHandler { get; set; }
        public static RadarTargetHandler RadarTargetHandler { get; set; }
        public static RouteHandler RouteHandler { get; set; }
        public static VesselSpecHandler VesselSpecHandler { get; set; }
        public static NavSettingsHandler NavSettingsHandler { get; set; }
        public static SelectionHandler SelectionHandler { get; set; }
        public static TidesHandler TidesHandler { get; set; }
        public static UserNamedDevicesHandler UserNamedDevicesHandler { get; set; }
        public static AISHandler AISHandler { get; set; }
        public static NMEA2000DataPacketHandler NMEA2000DataPacketHandler { get; set; }
        public static RadarTestPatternGenerator RadarTestPatternGenerator { get; set; }
        public static WeatherHandler WeatherHandler { get; set; }
    }
}
