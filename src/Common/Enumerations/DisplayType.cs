namespace Torrimex.Navsuite.Common.Enumerations
{
    /// <summary>
    /// The layout of a page's panes. The page data names each layout by its DisplayType_ name,
    /// which is the same value as the layout's own name.
    /// </summary>
    public enum DisplayType
    {
        Single,
        BiHorizontalEqual,
        TriWithSmall,
        QuadEqual,
        TriWith3to1,
        DisplayType_Single = Single,
        DisplayType_Side_by_Side = BiHorizontalEqual,
        DisplayType_Three_Split = TriWithSmall,
        DisplayType_Four_Split = QuadEqual,
        DisplayType_Large_Small = TriWith3to1
    }
}
