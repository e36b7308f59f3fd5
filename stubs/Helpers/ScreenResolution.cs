// Stand-in for the display-settings helper (ChangeDisplaySettingsEx): it logs the change that
// was asked for and leaves this machine's screens alone.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Torrimex.Navsuite.Logging;

namespace Helpers.Windows
{
    [Flags]
    public enum DisplayChangeOptions
    {
        CDS_UPDATEREGISTRY = 0x01,
        CDS_GLOBAL = 0x08,
        CDS_NORESET = 0x10000000
    }

    public static class ScreenResolution
    {
        public static void SetResolution(Screen screen, int width, int height, int bitsPerPixel, DisplayChangeOptions options)
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Stand-in: screen {0} set to {1}x{2}x{3} ({4})", screen.DeviceName, width, height, bitsPerPixel, options);
        }
    }
}
