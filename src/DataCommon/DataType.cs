using System;

namespace Torrimex.Navsuite.DataCommon
{
    public enum DataType
    {
        Routes
    }
}
