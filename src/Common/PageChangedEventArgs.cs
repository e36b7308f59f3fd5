using System;

namespace Torrimex.Navsuite.Common
{
    public class PageChangedEventArgs : EventArgs
    {
        public PageChangedEventArgs(string pageId)
        {
            PageID = pageId;
        }

        /// <summary>
        /// The page id is set only by the constructor.
        /// </summary>
        public string PageID { get; private set; }
    }
}
