using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Chart3D
{
    public class Chart3DApp : ApplicationBase
    {
        public Chart3DApp()
        {
        }
    }
}
