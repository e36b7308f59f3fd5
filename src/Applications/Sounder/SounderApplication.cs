using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Sounder
{
    public class SounderApplication : ApplicationBase
    {
        public SounderApplication()
        {
        }
    }
}
