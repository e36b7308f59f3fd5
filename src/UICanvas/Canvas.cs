namespace Torrimex.Navsuite.UICanvas
{
    /// <summary>
    /// The drawing surface of a pane that pans: the width of the edge zone where the pointer pans.
    /// </summary>
    public class Canvas
    {
        public int PanZoneSize { get; set; }
    }
}
