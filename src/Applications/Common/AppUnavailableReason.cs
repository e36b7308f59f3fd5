namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// Why an application cannot show its real contents in a pane.
    /// </summary>
    public enum AppUnavailableReason
    {
        NONE,
        /// <summary>Suspended by another node (the pane's subtype is "_UNAVAILABLE_").</summary>
        Suspended
    }
}
