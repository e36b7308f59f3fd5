using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Dialog
{
    /// <summary>
    /// The program's own dialogs, by subtype: ChangePane (application selector), Display (page
    /// selector) and Setup.
    /// </summary>
    public class DialogApplication : ApplicationBase
    {
        protected override PaneBaseControl CreatePane(ChangePaneContentsEventArgs args)
        {
            switch (args.ApplicationSubType)
            {
                case "ChangePane":
                    return new AppSelectorPaneForm();
                case "Display":
                    return new PageSelectorPaneForm();
                case "Setup":
                    return new SetupPaneForm();
                default:
                    throw new ArgumentException("No dialog " + args.ApplicationSubType, "args");
            }
        }
    }
}
