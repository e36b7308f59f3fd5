using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Radar
{
    public class RadarApplication : ApplicationBase
    {
        public RadarApplication()
        {
        }
    }
}
