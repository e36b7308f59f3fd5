using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torrimex.Navsuite.Applications.Chart;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Dialog;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.SharedUI;
using Torrimex.Navsuite.UI;
using Xunit;
using Keys = System.Windows.Forms.Keys;
using Message = System.Windows.Forms.Message;

namespace Torrimex.Navsuite.Tests
{
    /// <summary>
    /// The UI framework and applications: page data, menus, dialog panes, plain panes.
    /// </summary>
    public class UiTests
    {
        [Fact]
        public void PageDataGivesLayoutTitleBarAndPanesInOrder()
        {
            Dictionary<string, string> settings = PageDataController.Instance.GetAllSettingsForPage("Sim04");

            Assert.Equal(DisplayType.TriWithSmall, (DisplayType)Enum.Parse(typeof(DisplayType), settings["DisplayType"]));
            Assert.Equal("Chart 3D Radar", settings["PageTitle"]);
            Assert.False(bool.Parse(settings["ShowInstrumentsBar"]));
            // Pane entries are the keys that start with a digit. They are compared as a sequence,
            // so their order matters.
            Assert.Equal(new[] { "0=Chart", "1=Chart3D", "2=Radar" },
                settings.Where(pair => char.IsDigit(pair.Key[0])).Select(pair => pair.Key + "=" + pair.Value));
            Assert.Equal("Dialog|ChangePane", PageDataController.Instance.GetAllSettingsForPage("ChangePaneDialog")["0"]);
        }

        [Theory]
        [InlineData(null, "btnChart", "ChangePane|Chart|||FullPane")]
        [InlineData("btnCurrentPane", "btnChart", "ChangePane|Chart|||CurrentPane")]
        [InlineData(null, "btnControlPanel", "Menu|Auto")]
        public void ApplicationSelectorButtonRaisesItsDomainData(string first, string button, string expected)
        {
            Gui.Run(() =>
            {
                ButtonMatrixPaneForm selector = DeliverDialog("ChangePane");
                List<string> raised = new List<string>();
                selector.AddButtonStateChangedEventHandler((sender, e) => raised.Add(e.EventTemplate.DomainData));
                if (first != null)
                {
                    Button(selector, first).ActivateButton();
                }
                Button(selector, button).ActivateButton();

                // Only the last domain data is checked, because pressing the first button may also
                // raise an event.
                Assert.Equal(expected, raised.Last());
            });
        }

        [Fact]
        public void SuspendedApplicationDeliversAnUnavailablePaneWithMessageAndMachine()
        {
            Gui.Run(() =>
            {
                // The text after the application name carries the message and machine separated by
                // "|". The caption joins the application name, message and machine with newlines.
                ChangePaneContentsEventArgs args = new ChangePaneContentsEventArgs(ApplicationType.Chart, "_UNAVAILABLE_", "Chart update|NODE2", 0);
                ChartApp chart = new ChartApp();

                Assert.Equal(AppUnavailableReason.Suspended, chart.GetAppUnavailableReason(args));
                Assert.Equal("Chart\nChart update\nNODE2", ((PlainPane)chart.DeliverPane(args)).Caption);
            });
        }

        [Fact]
        public void PageSelectorListsThePagesAndMarksTheCurrentOne()
        {
            Gui.Run(() =>
            {
                PageSelectorPaneForm selector = (PageSelectorPaneForm)DeliverDialog("Display");
                // The current page is set before the buttons are read so that btnSim03 shows as
                // Active.
                selector.AppPageID = "Sim03";
                List<string> pages = selector.MatrixButtons.Select(b => b.DomainData).ToList();

                Assert.Contains("Page|Sim00", pages);
                Assert.Contains("Page|Sim10", pages);
                Assert.Contains("Page|NS01", pages);
                Assert.DoesNotContain("Page|Factory", pages);
                Assert.DoesNotContain("Page|DisplayDialog", pages);
                Assert.Equal(Torrimex.Navsuite.Common.UI.ButtonState.Active, Button(selector, "btnSim03").State);
                Assert.Equal("Chart Echo", Button(selector, "btnSim03").Text);
            });
        }

        [Fact]
        public void MenuLeavesOutButtonsWhoseHandlerIsNotGivenAndDisabledButtonsDoNotRaise()
        {
            Gui.Run(() =>
            {
                List<string> raised = new List<string>();
                ArrayList delegates = new ArrayList();
                // Seven handlers are passed in. Per the test name, a button whose handler is not
                // in the list, such as btnVol, is left out of the menu.
                for (int i = 0; i < 7; i++)
                {
                    delegates.Add(new MultiChangedEventHandler((sender, e) => raised.Add(e.EventTemplate.Name)));
                }
                SoftKeyMenu top = new MenuController(ThemeController.Instance.CurrentTheme).GetMenu(ApplicationMenu.Alarms, delegates);
                top.GetButton("btnDisplay").ActivateButton();
                // The button is disabled before it is activated, so only btnDisplay should appear
                // in raised.
                top.GetButton("btnControl").State = Torrimex.Navsuite.Common.UI.ButtonState.Disabled;
                top.GetButton("btnControl").ActivateButton();

                Assert.Null(top.GetButton("btnVol"));
                Assert.Equal(new[] { "btnDisplay" }, raised);
            });
        }

        /// <summary>
        /// The accept button pressed twice accepts once, and Enter on the data sources screen
        /// that follows raises the data source selection.
        /// </summary>
        [Fact]
        public void SplashAcceptsOnceThenEnterSelectsTheDataSources()
        {
            Gui.Run(() =>
            {
                using (SplashScreen splash = new SplashScreen(null, ThemeController.Instance.CurrentTheme))
                {
                    int accepted = 0, selected = 0;
                    // Showing the data sources screen inside the accept handler is what puts the
                    // splash in the state where Enter raises DoDataSourceSelection. Without it,
                    // selected would stay 0.
                    splash.ConditionsOfUseAccepted += (sender, e) => { accepted++; splash.ShowDataSourcesNeeded(); };
                    splash.DoDataSourceSelection += (sender, e) => selected++;

                    // Accepting is triggered twice on purpose; the assert below expects the event
                    // to fire only once.
                    Gui.Call(splash, "OnConditionsOfUseAccepted");
                    Gui.Call(splash, "OnConditionsOfUseAccepted");
                    // 0x0100 is the Win32 WM_KEYDOWN message. Reading splash.Handle creates the
                    // window handle if it does not exist yet.
                    Message enter = Message.Create(splash.Handle, 0x0100, new IntPtr((int)Keys.Enter), IntPtr.Zero);
                    splash.PreProcessMessage(ref enter);

                    Assert.Equal(1, accepted);
                    Assert.Equal(1, selected);
                    splash.HideSplash();
                }
            });
        }

        private static ButtonMatrixPaneForm DeliverDialog(string subType)
        {
            PaneBaseControl pane = new DialogApplication().DeliverPane(new ChangePaneContentsEventArgs(ApplicationType.Dialog, subType, 0));
            // The menu must be in place before Button() is used, because names such as
            // btnCurrentPane may only be found through pane.ApplicationMenu.
            pane.Controller.SetUpApplicationMenu(new MenuController(ThemeController.Instance.CurrentTheme));
            pane.CurrentTheme = ThemeController.Instance.CurrentTheme;
            return (ButtonMatrixPaneForm)pane;
        }

        private static MultiButton Button(ButtonMatrixPaneForm pane, string name)
        {
            // Buttons not found in the matrix are looked up in the application menu. That lookup
            // needs the menu set up in DeliverDialog.
            return pane.MatrixButtons.FirstOrDefault(b => b.Name == name) ?? pane.ApplicationMenu.GetButton(name);
        }
    }
}
