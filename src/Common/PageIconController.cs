using System.Drawing;
using Torrimex.Navsuite.Common.ImageLoader;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The icons of the quick-access pages: three per quick-key group (chart, radar, echo, none),
    /// in that order. Each is the blank placeholder page icon.
    /// </summary>
    public static class PageIconController
    {
        public static Bitmap[] GetPageIcons()
        {
            Bitmap[] icons = new Bitmap[12];
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = IL.GetBitmap(AppSettingsHelper.ImageResourceBasePath + ".PageIcons.Page.png");
            }
            return icons;
        }
    }
}
