using System;

namespace Torrimex.Navsuite.SharedLocalModules
{
    public class UIModeHandler
    {
        public UIMode Mode { get; set; }
        public void Initialize()
        {
            throw new NotImplementedException();
        }
        public void ShutDown()
        {
            throw new NotImplementedException();
        }
        public void SetMenuModeAndNotify()
        {
            throw new NotImplementedException();
        }
        public void SetPaneModeAndNotify()
        {
            throw new NotImplementedException();
        }
        public void NotifyMode()
        {
            throw new NotImplementedException();
        }
        public void ToggleMode()
        {
            throw new NotImplementedException();
        }
    }
}
