using System;

namespace Torrimex.Navsuite.Common.UI
{
    public class FocusPolicy1DVertical
    {
        public FocusPolicy1DVertical()
        {
        }
    }
}
