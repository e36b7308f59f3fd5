using System;

namespace Torrimex.Navsuite.SharedUI
{
    public static class NSPalette
    {
        public static void SetUp()
        {
            throw new NotImplementedException();
        }
    }
}
