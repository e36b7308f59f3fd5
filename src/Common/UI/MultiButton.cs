using System;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Alarm.Common;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.Common.UI
{
    public class MultiButton : Control
    {
        public MultiButton()
        {
        }
        public MultiButton(string text)
        {
        }
        public string DomainData { get; set; }
        public ButtonState State { get; set; }
        public string KeyNormalBackgroundImage { get; set; }
        public string KeyMouseDownBackgroundImage { get; set; }
        public string KeyMouseHoverBackgroundImage { get; set; }
        public string KeyTextColorEnabled { get; set; }
        public string KeyTextColorDisabled { get; set; }
        public string KeyFontMain { get; set; }
        public string KeyFontValue { get; set; }
        public Theme CurrentTheme { get; set; }
        public Image AdditionalImage { get; set; }
        public Image NormalBackgroundImage { get; set; }
        public Image MouseDownBackgroundImage { get; set; }
        public Image MouseHoverBackgroundImage { get; set; }
        public Color ButtonTextEnabledColor { get; set; }
        public Color ButtonTextDisabledColor { get; set; }
        public Font ButtonTextOverrideFont { get; set; }
        public int CurrentSelectedChildIndex { get; set; }
        public bool IsDirectOK { get; set; }
        public bool IsReturn { get; set; }
        public event MultiChangedEventHandler StateChanged;
        public void ActivateButton()
        {
            throw new NotImplementedException();
        }
        public void SetValue(string value)
        {
            throw new NotImplementedException();
        }
    }
}
