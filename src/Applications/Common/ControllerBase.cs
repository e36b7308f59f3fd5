using System;
using Torrimex.Navsuite.SharedUI;

namespace Torrimex.Navsuite.Applications.Common
{
    public class ControllerBase
    {
        public void HookUpEvents()
        {
            throw new NotImplementedException();
        }
        public void SetUpApplicationMenu(MenuController menuController)
        {
            throw new NotImplementedException();
        }
        public void SetUpDialogs(MenuController menuController)
        {
            throw new NotImplementedException();
        }
    }
}
