namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// This has no members; it only marks types.
    /// </summary>
    public interface IPaneContentManager
    {
    }
}
