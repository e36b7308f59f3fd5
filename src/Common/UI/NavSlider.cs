using System;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.Common.UI
{
    public class NavSlider
    {
        public NavSlider(float value, int min, int max, int decimals, int smallStep, int largeStep, int ticks, string units, Theme theme, bool flag)
        {
        }
        public string Title { get; set; }
        public event EventHandler<ValueChangedEventArgs> ValueChangedCloseSlider;
        public event EventHandler<ValueChangedEventArgs> ValueChangedSlide;
        public event EventHandler CancelClicked;
    }
}
