using System;

namespace Torrimex.Navsuite.Common
{
    public class PageChangedEventArgs
    {
        public string PageID { get; set; }
    }
}
