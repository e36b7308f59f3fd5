using System;

namespace Torrimex.Navsuite.Common.Enumerations
{
    public enum DisplayType
    {
        Single,
        BiHorizontalEqual,
        TriWithSmall,
        QuadEqual,
        TriWith3to1,
        DisplayType_Single,
        DisplayType_Side_by_Side,
        DisplayType_Three_Split,
        DisplayType_Four_Split,
        DisplayType_Large_Small
    }
}
