using System;
using System.Collections;
using System.Collections.Generic;

namespace Torrimex.Navsuite.Common
{
    public class PageDataController
    {
        public static PageDataController Instance { get; } = new PageDataController();
        public IDictionary GetPageTitles()
        {
            throw new NotImplementedException();
        }
        public Dictionary<string, string> GetAllSettingsForPage(string pageId)
        {
            throw new NotImplementedException();
        }
        public event PageChangedDelegate PageChanged;
    }
}
