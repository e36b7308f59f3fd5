namespace Torrimex.Navsuite.RoutesTracks
{
    /// <summary>
    /// The track filter factory of the NavSpace; no filters are made by the program's callers.
    /// </summary>
    public class DefaultTrackFilterFactory
    {
    }
}
