using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Position
{
    public class PositionApplication : ApplicationBase
    {
        public PositionApplication()
        {
        }
    }
}
