using System;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.Common.UI
{
    public class SoftKeyMenu : Control
    {
        public Theme CurrentTheme { get; set; }
        public MultiButton GetButton(string name)
        {
            throw new NotImplementedException();
        }
        public void SetCurrentPanel(string name)
        {
            throw new NotImplementedException();
        }
        public SoftKeyPanel CurrentPanel { get; set; }
        public bool HasSubpanel { get; set; }
        public void ShowSubpanel(NavSlider subpanel)
        {
            throw new NotImplementedException();
        }
        public void RemoveSubpanel()
        {
            throw new NotImplementedException();
        }
        public string KeyDefaultButtonNormalBackgroundImage { get; set; }
        public string KeyDefaultButtonMouseDownBackgroundImage { get; set; }
        public string KeyDefaultButtonInactiveBackgroundImage { get; set; }
        public string KeyDefaultButtonMouseHoverBackgroundImage { get; set; }
    }
}
