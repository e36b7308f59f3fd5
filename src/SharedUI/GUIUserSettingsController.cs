using System;

namespace Torrimex.Navsuite.SharedUI
{
    public class GUIUserSettingsController
    {
        public static GUIUserSettingsController Instance { get; } = new GUIUserSettingsController();
        public void SaveSetting(string name, string value)
        {
            throw new NotImplementedException();
        }
    }
}
