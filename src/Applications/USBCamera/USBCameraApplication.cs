using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.USBCamera
{
    public class USBCameraApplication : ApplicationBase
    {
        public USBCameraApplication()
        {
        }
    }
}
