using System;

namespace Torrimex.Navsuite.Applications.Common
{
    public class PaneDialog
    {
        public void ToggleFocus()
        {
            throw new NotImplementedException();
        }
    }
}
