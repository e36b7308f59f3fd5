using System;

namespace Torrimex.Navsuite.Common.Enumerations
{
    public enum ApplicationType
    {
        Chart,
        Sounder,
        Entertainment,
        MusicPlayer,
        Radio,
        Print,
        Radar,
        USBCamera,
        AxisCamera,
        Dialog,
        Help,
        Instrument,
        Chart3D,
        Highway,
        ChartCanvas,
        Weather,
        Charts2Views,
        Plotter,
        Main3D,
        NavigationMain,
        MusicJukeBoxScreen,
        VideoJukeBoxScreen,
        DVDVideoScreen,
        HardDiscVideoScreen
    }
}
