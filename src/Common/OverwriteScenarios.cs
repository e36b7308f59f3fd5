namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The members have no explicit numbers, so reordering them changes their values.
    /// </summary>
    public enum OverwriteScenarios
    {
        Always,
        IfNewer
    }
}
