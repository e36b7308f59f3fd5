using System;

namespace Torrimex.Navsuite.Common.UI
{
    public class SoftKeyPanel
    {
        public bool ShowAlways { get; set; }
        public void SetFocus()
        {
            throw new NotImplementedException();
        }
    }
}
