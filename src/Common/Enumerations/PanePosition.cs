namespace Torrimex.Navsuite.Common.Enumerations
{
    /// <summary>
    /// The members have no explicit numbers, so reordering them changes their values, which matters
    /// to anything that stores them as numbers.
    /// </summary>
    public enum PanePosition
    {
        Single,
        BiLeft,
        BiRight,
        TriLargeAndSmall,
        TriTopRightQuarter,
        TriBottomRightQuarter,
        QuadTopLeft,
        QuadTopRight,
        QuadBottomLeft,
        QuadBottomRight,
        TriWith3to1LargeAndSmall,
        TriWith3to1TopRightThird,
        TriWith3to1MidRightThird,
        TriWith3to1BottomRightThird,
        InstrumentsBar,
        Dialog,
        TopMiddle
    }
}
