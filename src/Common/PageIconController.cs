using System;
using System.Drawing;

namespace Torrimex.Navsuite.Common
{
    public static class PageIconController
    {
        public static Bitmap[] GetPageIcons()
        {
            throw new NotImplementedException();
        }
    }
}
