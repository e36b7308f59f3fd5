using System.Collections;
using System.Collections.Generic;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Toolkit.LanguageTranslation;
using ButtonState = Torrimex.Navsuite.Common.UI.ButtonState;

namespace Torrimex.Navsuite.Applications.Dialog
{
    /// <summary>
    /// The page selector (DisplayDialog page): a button per page of the page data whose id starts
    /// with "Sim" or "NS", raising "Page|Id"; the current page's button is shown active. Its Save
    /// Page button stores the panes on show as the current page.
    /// </summary>
    public class PageSelectorPaneForm : ButtonMatrixPaneForm
    {
        private string _appPageId;

        public PageSelectorPaneForm()
            : base("Display", SharedUI.ApplicationMenu.DisplayDialog)
        {
            IDictionary titles = PageDataController.Instance.GetPageTitles();
            foreach (string pageId in PageDataController.Instance.GetPageIds())
            {
                if (pageId.StartsWith("Sim") || pageId.StartsWith("NS"))
                {
                    AddMatrixButton("btn" + pageId, LT.Get((string)titles[pageId]), "Page|" + pageId);
                }
            }
        }

        public PaneBaseControl[] Panes { get; set; }

        public DisplayType AppPageLayout { get; set; }

        public bool InstrumentsBarOn { get; set; }

        /// <summary>
        /// The page on show; its button is shown active.
        /// </summary>
        public string AppPageID
        {
            get { return _appPageId; }
            set
            {
                _appPageId = value;
                foreach (MultiButton button in MatrixButtons)
                {
                    button.State = button.DomainData == "Page|" + value ? ButtonState.Active : ButtonState.Normal;
                }
            }
        }

        protected override void OnButtonStateChanged(MultiButton button)
        {
            if (button.DomainData == "SavePage")
            {
                SaveCurrentPage();
            }
        }

        /// <summary>
        /// Stores the layout, instruments bar and panes on show (without the bar's pane) as the
        /// settings of the current page, keeping its title.
        /// </summary>
        private void SaveCurrentPage()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            settings["DisplayType"] = AppPageLayout.ToString();
            settings["PageTitle"] = PageDataController.Instance.GetAllSettingsForPage(_appPageId)["PageTitle"];
            settings["ShowInstrumentsBar"] = InstrumentsBarOn.ToString();
            int number = 0;
            foreach (PaneBaseControl pane in Panes)
            {
                if (pane == null || (pane.ApplicationType == ApplicationType.Instrument && pane.PaneSubType == "Bar"))
                {
                    continue;
                }
                string value = pane.ApplicationType.ToString();
                if (!string.IsNullOrEmpty(pane.PaneSubType))
                {
                    value += "|" + pane.PaneSubType;
                }
                settings[(number++).ToString()] = value;
            }
            PageDataController.Instance.SetPage(_appPageId, settings);
        }
    }
}
