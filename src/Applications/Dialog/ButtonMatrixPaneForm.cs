using System;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.UI;

namespace Torrimex.Navsuite.Applications.Dialog
{
    public class ButtonMatrixPaneForm : PaneBaseControl
    {
        public void AddButtonStateChangedEventHandler(MultiChangedEventHandler handler)
        {
            throw new NotImplementedException();
        }
        public void RemoveButtonStateChangedEventHandler(MultiChangedEventHandler handler)
        {
            throw new NotImplementedException();
        }
    }
}
