using System;

namespace Torrimex.Navsuite.DataCommon
{
    public static class SoftwareVersionHelper
    {
        public static string SoftwareVersion { get; set; }
    }
}
