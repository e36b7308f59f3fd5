using System;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.Enumerations;

namespace Torrimex.Navsuite.Applications.Dialog
{
    public class PageSelectorPaneForm : ButtonMatrixPaneForm
    {
        public PaneBaseControl[] Panes { get; set; }
        public string AppPageID { get; set; }
        public DisplayType AppPageLayout { get; set; }
        public bool InstrumentsBarOn { get; set; }
    }
}
