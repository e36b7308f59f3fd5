using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
    public class NavEnumBox : Control
    {
        public string SelectedValue { get; set; }
        public void HandleFocusRequest(FocusRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
