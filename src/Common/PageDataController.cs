using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The pages of the display and the dialog pages, read from Pages/Pages.txt in the static data
    /// folder: a "[PageId]" line starts a page, whose "key=value" lines are its settings
    /// (DisplayType, PageTitle, ShowInstrumentsBar and one numeric key per pane).
    /// </summary>
    public class PageDataController
    {
        private static readonly PageDataController _instance = new PageDataController();

        private readonly List<string> _order = new List<string>();
        private readonly Dictionary<string, Dictionary<string, string>> _pages = new Dictionary<string, Dictionary<string, string>>();

        private PageDataController()
        {
            Dictionary<string, string> page = null;
            foreach (string rawLine in File.ReadAllLines(Path.Combine(AppSettingsHelper.NavsuiteStaticDataDirectory, Path.Combine("Pages", "Pages.txt"))))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string pageId = line.Substring(1, line.Length - 2);
                    page = new Dictionary<string, string>();
                    _pages[pageId] = page;
                    _order.Add(pageId);
                    continue;
                }
                int split = line.IndexOf('=');
                page[line.Substring(0, split)] = line.Substring(split + 1);
            }
        }

        public static PageDataController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Raised when the settings of a page change (SetPage).
        /// </summary>
        public event PageChangedDelegate PageChanged;

        /// <summary>
        /// The page ids in the order of the data file.
        /// </summary>
        public string[] GetPageIds()
        {
            return _order.ToArray();
        }

        /// <summary>
        /// Page id to page title, for every page.
        /// </summary>
        public IDictionary GetPageTitles()
        {
            Hashtable titles = new Hashtable();
            foreach (KeyValuePair<string, Dictionary<string, string>> page in _pages)
            {
                titles[page.Key] = page.Value["PageTitle"];
            }
            return titles;
        }

        /// <summary>
        /// A copy of the settings of the page, in the order of the data file.
        /// </summary>
        public Dictionary<string, string> GetAllSettingsForPage(string pageId)
        {
            return new Dictionary<string, string>(_pages[pageId]);
        }

        /// <summary>
        /// Replaces the settings of the page for this run and raises PageChanged.
        /// </summary>
        public void SetPage(string pageId, Dictionary<string, string> settings)
        {
            if (!_pages.ContainsKey(pageId))
            {
                _order.Add(pageId);
            }
            _pages[pageId] = new Dictionary<string, string>(settings);
            PageChangedDelegate handler = PageChanged;
            if (handler != null)
            {
                handler(this, new PageChangedEventArgs(pageId));
            }
        }
    }
}
