/*
 * Lists three quick-key sequences plus a None value.
 */
namespace Torrimex.Navsuite.UI
{
    enum QuickKeySequence
    {
        Chart,
        Radar,
        Echo,
        None
    }
}
