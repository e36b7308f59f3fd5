using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Weather
{
    public class WeatherApplication : ApplicationBase
    {
        public WeatherApplication()
        {
        }
    }
}
