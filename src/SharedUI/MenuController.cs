using System;
using System.Collections;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;

namespace Torrimex.Navsuite.SharedUI
{
    public class MenuController
    {
        public MenuController(Theme theme)
        {
        }
        public SoftKeyMenu GetMenu(ApplicationMenu menu, ArrayList delegates)
        {
            throw new NotImplementedException();
        }
    }
}
