using System;

namespace Torrimex.Navsuite.Common.UI
{
    public class ValueChangedEventArgs
    {
        public float NewValue { get; set; }
    }
}
