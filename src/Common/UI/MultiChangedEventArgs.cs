using System;

namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// The button whose press raised StateChanged.
    /// </summary>
    public class MultiChangedEventArgs : EventArgs
    {
        public MultiChangedEventArgs(MultiButton eventTemplate)
        {
            EventTemplate = eventTemplate;
        }

        public MultiButton EventTemplate { get; private set; }
    }
}
