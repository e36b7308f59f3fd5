using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Highway
{
    public class HighwayApplication : ApplicationBase
    {
        public HighwayApplication()
        {
        }
    }
}
