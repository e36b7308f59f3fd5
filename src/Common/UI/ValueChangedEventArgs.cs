using System;

namespace Torrimex.Navsuite.Common.UI
{
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(float newValue)
        {
            NewValue = newValue;
        }

        public float NewValue { get; private set; }
    }
}
