namespace Torrimex.Navsuite.Common.Enumerations
{
    /// <summary>
    /// The members have no explicit numbers, so reordering them changes their values.
    /// </summary>
    public enum PaneSize
    {
        Single,
        Dual,
        TriLargeLoc0,
        TriSmall,
        Quad,
        TriSmallAndLarge,
        TriWith3to1Small,
        InstrumentsBar
    }
}
