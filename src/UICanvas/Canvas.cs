using System;

namespace Torrimex.Navsuite.UICanvas
{
    public class Canvas
    {
        public int PanZoneSize { get; set; }
    }
}
