using System;

namespace Torrimex.Navsuite.Common.UI
{
    public class MultiChangedEventArgs
    {
        public MultiButton EventTemplate { get; set; }
    }
}
