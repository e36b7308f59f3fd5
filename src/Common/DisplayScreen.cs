using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common
{
    public static class DisplayScreen
    {
        public static void MoveFormIntoVisibleArea(Form form)
        {
            throw new NotImplementedException();
        }
        public static void MoveFormOutOfVisibleArea(Form form)
        {
            throw new NotImplementedException();
        }
        public static void SetFormSizeToScreenSize(Form form)
        {
            throw new NotImplementedException();
        }
    }
}
