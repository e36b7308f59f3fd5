using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.SharedUI
{
    /// <summary>
    /// Builds soft-key menus from Menus/Menus.xml in the static data folder, in a theme.
    /// </summary>
    public class MenuController
    {
        private static XmlDocument _menus;

        private readonly Theme _theme;

        public MenuController(Theme theme)
        {
            _theme = theme;
        }

        /// <summary>
        /// Builds the menu; each button that names a handler index is heard by that delegate of
        /// the list (MultiChangedEventHandler), and left out when the list is shorter.
        /// </summary>
        public SoftKeyMenu GetMenu(ApplicationMenu menu, ArrayList delegates)
        {
            XmlElement menuElement = (XmlElement)Document.SelectSingleNode("/Menus/Menu[@name='" + menu + "']");
            SoftKeyMenu softKeyMenu = new SoftKeyMenu();
            softKeyMenu.Name = menu.ToString();
            softKeyMenu.Bounds = new Rectangle(Number(menuElement, "x"), Number(menuElement, "y"), Number(menuElement, "width"), Number(menuElement, "height"));
            Size buttonSize = new Size(Number(menuElement, "buttonWidth"), Number(menuElement, "buttonHeight"));
            int columns = Number(menuElement, "columns");
            string images = menuElement.GetAttribute("images");

            foreach (XmlElement panelElement in menuElement.SelectNodes("Panel"))
            {
                SoftKeyPanel panel = new SoftKeyPanel(panelElement.GetAttribute("name"), panelElement.GetAttribute("showAlways") == "true");
                foreach (XmlElement buttonElement in panelElement.SelectNodes("Button"))
                {
                    MultiChangedEventHandler handler = null;
                    if (buttonElement.HasAttribute("handler"))
                    {
                        int index = Number(buttonElement, "handler");
                        if (delegates == null || index >= delegates.Count)
                        {
                            continue;
                        }
                        handler = (MultiChangedEventHandler)delegates[index];
                    }
                    MultiButton button = CreateButton(buttonElement, images);
                    button.Size = buttonSize;
                    int place = panel.Buttons.Count;
                    button.Location = new Point(2 + place % columns * (buttonSize.Width + 2), 2 + place / columns * (buttonSize.Height + 2));
                    if (handler != null)
                    {
                        button.StateChanged += handler;
                    }
                    panel.AddButton(button);
                }
                softKeyMenu.AddPanel(panel);
            }
            softKeyMenu.CurrentTheme = _theme;
            return softKeyMenu;
        }

        #region Private helpers

        private static XmlDocument Document
        {
            get
            {
                if (_menus == null)
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(Path.Combine(AppSettingsHelper.NavsuiteStaticDataDirectory, Path.Combine("Menus", "Menus.xml")));
                    _menus = document;
                }
                return _menus;
            }
        }

        private static MultiButton CreateButton(XmlElement element, string images)
        {
            MultiButton button = new MultiButton(LT.Get(element.GetAttribute("text")));
            button.Name = element.GetAttribute("name");
            button.DomainData = element.GetAttribute("data");
            button.IsReturn = element.GetAttribute("return") == "true";
            button.IsDirectOK = element.GetAttribute("directOK") == "true";
            button.KeyNormalBackgroundImage = images + "ActiveUp";
            button.KeyMouseDownBackgroundImage = images + "ActiveDown";
            button.KeyMouseHoverBackgroundImage = images + "Selected";
            button.KeyInactiveBackgroundImage = images + "Inactive";
            button.KeyTextColorEnabled = "BtnTextColorDefaultActive";
            button.KeyTextColorDisabled = "BtnTextColorDefaultInactive";
            button.KeyFontMain = "BtnTextFontMainDefault";
            button.KeyFontValue = "BtnTextFontValueDefault";
            foreach (XmlElement value in element.SelectNodes("Value"))
            {
                button.AddChild(LT.Get(value.GetAttribute("text")), value.GetAttribute("data"));
            }
            return button;
        }

        private static int Number(XmlElement element, string name)
        {
            return int.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
