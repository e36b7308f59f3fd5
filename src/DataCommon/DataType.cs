namespace Torrimex.Navsuite.DataCommon
{
    /// <summary>
    /// The kinds of navigation data kept with a schema version under the NSData share: Routes
    /// holds the routes and the marks (user objects), Tracks the tracks.
    /// </summary>
    public enum DataType
    {
        Routes,
        Tracks
    }
}
