using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.UI;
using Xunit;

namespace Torrimex.Navsuite.Tests
{
    /// <summary>
    /// Pages, dialogs and panes of the main window: the jobs through harness starts (one start a
    /// scenario, shared by the tests that read it), then the rules they rest on.
    /// </summary>
    public class PagesTests
    {
        /// <summary>
        /// Lazy runs each harness start once, on first use by whichever test reads it first; every
        /// later read gets the same said values, so test order does not matter.
        /// </summary>
        private static readonly Lazy<Dictionary<string, string>> _display = new Lazy<Dictionary<string, string>>(() => MainWindowTests.Start("pages_display"));
        private static readonly Lazy<Dictionary<string, string>> _selector = new Lazy<Dictionary<string, string>>(() => MainWindowTests.Start("pages_selector"));
        // Arrows pan the chart on the Standard product; on Lornevia Up and Down reach quick access.
        private static readonly Lazy<Dictionary<string, string>> _quick = new Lazy<Dictionary<string, string>>(() => MainWindowTests.Start("pages_quick", "Product", "Lornevia"));

        /// <summary>
        /// The display area "WxH@X,Y" a scenario printed.
        /// </summary>
        private static Rectangle Area(Dictionary<string, string> said)
        {
            // "640x540@0,60" splits into {"640", "540", "0", "60"}: width, height, x, y.
            string[] parts = said["displayArea"].Split('x', '@', ',');
            // Rectangle takes x, y, width, height, so the parts are reordered.
            return new Rectangle(int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[0]), int.Parse(parts[1]));
        }

        /// <summary>
        /// Inverse of Area: Rect(0, 60, 640, 540) gives "640x540@0,60", the form the harness
        /// prints.
        /// </summary>
        private static string Rect(int x, int y, int width, int height)
        {
            return width + "x" + height + "@" + x + "," + y;
        }

        #region Jobs

        [Fact]
        public void DisplayButtonOpensTheApplicationSelectorThenThePageSelectorThenCloses()
        {
            Dictionary<string, string> said = _display.Value;

            Assert.Equal("AppSelectorPaneForm|btnFullPane,btnCurrentPane,btnInstrumentsBar,btnPalette,btnControlPanel,btnHideMenu,btnSetup,btnCancel", said["display1"]);
            Assert.Equal("PageSelectorPaneForm|Disabled", said["display2"]);
            // The third press leaves no dialog open and the chart pane active again.
            Assert.Equal("none|ChartPaneForm@0", said["display3"]);
            // It covers a page's bar (here shown as a dialog) too.
            Rectangle a = Area(said);
            // The selector's bounds equal the whole display area, bar region included.
            Assert.Equal(Rect(a.X, a.Y, a.Width, a.Height), said["selectorOverBar"]);
        }

        [Fact]
        public void PageSelectorShowsThePageWithItsLayoutPanesAndTitle()
        {
            Dictionary<string, string> said = _display.Value;
            Rectangle a = Area(said);
            // Four panes of half width and half height each: a 640x540@0,60 area gives w = 320, h
            // = 270.
            int w = a.Width / 2, h = a.Height / 2;

            // Pane order is top-right, bottom-right, bottom-left, top-left, e.g.
            // Sounder=320x270@320,60 for the area above.
            Assert.Equal("Sim10|DisplayType_Four_Split|Echo Overview|Sounder=" + Rect(w, a.Y, w, h) + ";Chart=" + Rect(w, a.Y + h, w, h)
                + ";Radar=" + Rect(0, a.Y + h, w, h) + ";Instrument=" + Rect(0, a.Y, w, h), said["pageSim10"]);
            // The bar takes what the truncated 85% leaves: 540 - (int)(540 * 0.85f) = 540 - 459 =
            // 81. Taking it as a remainder keeps the panes plus the bar at exactly the area
            // height.
            int bar = a.Height - (int)(a.Height * 0.85f);
            // On NS01 the bar spans the full width at the bottom of the area.
            Assert.EndsWith(";Instrument/Bar=" + Rect(0, a.Bottom - bar, a.Width, bar), said["pageNS01"]);
            // Return closes the page selector; Select opens it and closes it again; Save Page
            // is only enabled for a page with a title.
            Assert.Equal("none|Sim07", said["return"]);
            Assert.Equal("PageSelectorPaneForm", said["select1"]);
            Assert.Equal("none|ChartPaneForm@1", said["select2"]);
            Assert.Equal("Active", said["saveSim07"]);
        }

        [Fact]
        public void ControlButtonActivatesTheNextPaneAndIsIgnoredWhenDisabled()
        {
            Dictionary<string, string> said = _display.Value;

            // On the Factory page Control is disabled and presses leave pane 0 active both times.
            Assert.Equal("Disabled", said["controlOnFactory"]);
            Assert.Equal("0,0", said["controlOrderFactory"]);
            Assert.StartsWith("Normal|", said["controlSim10"]);
        }

        [Fact]
        public void MaxMinFillsTheDisplayAreaWithOnePaneAtATime()
        {
            Dictionary<string, string> said = _display.Value;
            Rectangle a = Area(said);

            // The first press maximises pane 0 to the whole area, and the button then offers
            // Minimise.
            Assert.Equal("0=" + Rect(0, a.Y, a.Width, a.Height) + "|Minimise|True", said["max1"]);
            Assert.StartsWith("1=", said["max2"]);
            Assert.Contains("|Minimise|", said["max2"]);
            // After the last pane, no pane is maximised and the button offers Maximise again.
            Assert.StartsWith("none|Maximise|", said["max3"]);
        }

        [Fact]
        public void ApplicationSelectorChangesPanesBarAndMenu()
        {
            Dictionary<string, string> said = _selector.Value;

            // Only the id, layout and title are compared exactly. If "|Chart=" is absent, IndexOf
            // returns -1 and Substring throws instead of failing the assert.
            Assert.Equal("Sim04|TriWithSmall|Chart 3D Radar", said["currentPane"].Substring(0, said["currentPane"].IndexOf("|Chart=")));
            Assert.Contains(";Sounder=", said["currentPane"]);
            Assert.EndsWith("|PlainPane@2", said["currentPane"]);
            // The bar label toggles: Show before, Hide while shown, Show again once hidden.
            Assert.Equal("Show Instruments Bar", said["barLabel1"]);
            Assert.StartsWith("none|Sim04|TriWithSmall|", said["barShown"]);
            Assert.Contains(";Instrument/Bar=", said["barShown"]);
            Assert.Equal("Hide Instruments Bar", said["barLabel2"]);
            Assert.Equal("Show Instruments Bar", said["barLabel3"]);
            Assert.DoesNotContain("Instrument/Bar", said["barHidden"]);
            // FullPane goes back to the Factory layout and keeps the bar.
            Assert.StartsWith("Factory|DisplayType_Single||Radar=", said["fullPane"]);
            Assert.Contains(";Instrument/Bar=", said["fullPane"]);
            // The third '|' field is the width the rest is checked against: the area and the Radar
            // pane must both start with it.
            string width = said["menuHidden"].Split('|')[2];
            Assert.StartsWith("False|" + width + "x", said["menuHidden"]);
            Assert.Contains("Radar=" + width + "x", said["menuHidden"]);
            Assert.StartsWith("True|", said["menuShown"]);
        }

        [Fact]
        public void PaletteAndStickyMenuAreAppliedAndSaved()
        {
            Dictionary<string, string> said = _selector.Value;

            Assert.Equal("Bright|Bright|True|True|Palette=Bright", said["palette1"]);
            Assert.Equal("Dim|Dim|True|True|Palette=Dim", said["palette2"]);
            // Each press changes the sticky value, and each step saves the value it shows.
            Assert.NotEqual(said["sticky1"].Split('|')[0], said["sticky2"].Split('|')[0]);
            foreach (string step in new[] { "sticky1", "sticky2" })
            {
                Assert.Equal("StickyMenu=" + said[step].Split('|')[0], said[step].Split('|')[1]);
            }
        }

        [Fact]
        public void SetupDialogQuitsMinimisesOrCancels()
        {
            Dictionary<string, string> said = _selector.Value;

            // The setup dialog offers only Quit and Minimise, in that order.
            Assert.Equal("SetupPaneForm|Quit,Minimise", said["setup"]);
            Assert.Equal("none|PlainPane@0", said["setupCancel"]);
            // Minimising leaves the window state Minimized and the main window not visible.
            Assert.Equal("Minimized", said["minimise"]);
            Assert.Equal("False", said["mainWindowVisible"]);
        }

        [Fact]
        public void QuickAccessShowsTheGroupsPagesAndTheChosenOne()
        {
            Dictionary<string, string> said = _quick.Value;

            // The first quick key opens the CHART PAGES group as id=title pairs, with selection 0.
            Assert.Equal("CHART PAGES|Sim02=Chart,Sim03=Chart Echo,Sim04=Chart 3D Radar|0", said["quick0Form"]);
            Assert.Equal("Sim02|True", said["quick0"]);
            Assert.Equal("Sim05|True", said["quick7"]);
        }

        [Fact]
        public void PreloadingBuildsTheListedPanesAtStart()
        {
            // Six codes give five applications: both D- codes end up under Dialog, which keeps the
            // two selector forms.
            Dictionary<string, string> said = MainWindowTests.Start("pages_preload", "PreLoadApplicationList", "CHT,RDR,SND,INS,D-DS,D-CP");

            // The expected names are in alphabetical order, not the order the list gives them.
            Assert.Equal("Chart,Dialog,Instrument,Radar,Sounder", said["applications"]);
            // The Factory page took the preloaded chart pane; the others are kept for later.
            Assert.Equal("Chart=,Dialog=PageSelectorPaneForm+AppSelectorPaneForm,Instrument=PlainPane,Radar=PlainPane,Sounder=PlainPane", said["keptPanes"]);
        }

        [Fact]
        public void ApplicationManagerCreatesEachApplicationOnceAndTakesPanesBack()
        {
            Gui.Run(() =>
            {
                ApplicationBase radar = ApplicationManager.Instance.GetApplication(ApplicationType.Radar);
                // GetApplication hands back the same instance on every call.
                Assert.Same(radar, ApplicationManager.Instance.GetApplication(ApplicationType.Radar));

                PaneBaseControl pane = radar.DeliverPane(new ChangePaneContentsEventArgs(ApplicationType.Radar, 0));
                // While the first pane is out, a second request gets a different pane.
                Assert.NotSame(pane, radar.DeliverPane(new ChangePaneContentsEventArgs(ApplicationType.Radar, 1)));
                radar.FinishedWithPane(pane);
                // A pane given back with FinishedWithPane is the one handed out next.
                Assert.Same(pane, radar.DeliverPane(new ChangePaneContentsEventArgs(ApplicationType.Radar, 2)));

                // A type with no application throws ApplicationException rather than returning
                // null.
                Assert.Throws<ApplicationException>(() => ApplicationManager.Instance.GetApplication(ApplicationType.MusicJukeBoxScreen));
            });
        }

        [Fact]
        public void StickyMenuIsReadBackFromTheLocalSetupAfterTheStart()
        {
            Dictionary<string, string> said = _display.Value;

            // Before the local setup is read the value is True; after it, the stored False is
            // used.
            Assert.Equal("True", said["stickyUnread"]);
            Assert.Equal("False", said["stickyRead"]);
        }

        #endregion

        #region Rules

        [Theory]
        [InlineData(ApplicationType.Chart, "ChartPaneForm", "Chart")]
        [InlineData(ApplicationType.Radar, "PlainPane", "Radar")]
        [InlineData(ApplicationType.Sounder, "PlainPane", "Echo")]
        [InlineData(ApplicationType.AxisCamera, "AXISCameraPaneForm", "Camera")]
        [InlineData(ApplicationType.USBCamera, "USBCameraPaneForm", "USB Camera")]
        [InlineData(ApplicationType.Entertainment, "PlainPane", "Entertainment")]
        [InlineData(ApplicationType.Instrument, "PlainPane", "Instruments")]
        [InlineData(ApplicationType.Chart3D, "PlainPane", "3D Chart")]
        [InlineData(ApplicationType.Highway, "PlainPane", "Highway")]
        [InlineData(ApplicationType.ChartCanvas, "PlainPane", "Position")]
        [InlineData(ApplicationType.Weather, "PlainPane", "Weather")]
        [InlineData(ApplicationType.Help, "PlainPane", "Help")]
        public void EachApplicationIsAPlainPaneShowingItsName(ApplicationType type, string paneType, string caption)
        {
            Gui.Run(() =>
            {
                // The cast throws InvalidCastException unless every pane type listed,
                // ChartPaneForm and the camera forms included, derives from PlainPane.
                PlainPane pane = (PlainPane)ApplicationManager.Instance.GetApplication(type).DeliverPane(new ChangePaneContentsEventArgs(type, 0));
                Assert.Equal(paneType, pane.GetType().Name);
                Assert.Equal(caption, pane.Caption);
            });
        }

        /// <summary>
        /// Pane sizes and places for a 640 x 540 area under a 60 pixel top menu; the bar takes
        /// the bottom 15% (81 pixels) and the panes share the rest.
        /// </summary>
        [Theory]
        [InlineData(DisplayType.Single, false, "640x540@0,60")]
        [InlineData(DisplayType.Single, true, "640x459@0,60;640x81@0,519")]
        [InlineData(DisplayType.BiHorizontalEqual, false, "320x540@320,60;320x540@0,60")]
        [InlineData(DisplayType.BiHorizontalEqual, true, "320x459@320,60;320x459@0,60;640x81@0,519")]
        [InlineData(DisplayType.TriWithSmall, false, "280x540@360,60;360x270@0,330;360x270@0,60")]
        [InlineData(DisplayType.TriWithSmall, true, "336x459@304,60;304x229@0,289;304x229@0,60;640x81@0,519")]
        [InlineData(DisplayType.QuadEqual, false, "320x270@320,60;320x270@320,330;320x270@0,330;320x270@0,60")]
        [InlineData(DisplayType.QuadEqual, true, "320x229@320,60;320x229@320,289;320x229@0,289;320x229@0,60;640x81@0,519")]
        [InlineData(DisplayType.TriWith3to1, false, "400x540@240,60;240x180@0,420;240x180@0,240;240x180@0,60")]
        [InlineData(DisplayType.TriWith3to1, true, "436x459@204,60;204x153@0,366;204x153@0,213;204x153@0,60;640x81@0,519")]
        public void LayoutGivesEachPaneItsSizeAndPlace(DisplayType layout, bool instrumentsBar, string expected)
        {
            PaneLayoutManager manager = new PaneLayoutManager();
            manager.ShowInstrumentsBar = instrumentsBar;
            // Arguments are height, width, then top offset: (540, 640, 60) gives the 640x540@0,60
            // area.
            manager.ChangeAvailableHeightAndWidth(540, 640, 60);
            manager.SetDisplayLayout(layout);

            // Fields are named as strings, so renaming them in PaneLayoutManager fails only when
            // this test runs.
            Size[] sizes = Gui.Get<Size[]>(manager, "_paneSizes");
            Point[] places = Gui.Get<Point[]>(manager, "_paneLocations");
            // Sizes and places pair by index; when the bar is shown it is the last entry.
            Assert.Equal(expected, string.Join(";", sizes.Select((s, i) => Rect(places[i].X, places[i].Y, s.Width, s.Height))));
        }

        [Theory]
        [InlineData("Sim01", "1,0,1")]
        [InlineData("Sim04", "1,2,0,1")]
        [InlineData("Sim07", "1,2,3,0,1")]
        [InlineData("Sim10", "1,2,3,0,1")]
        [InlineData("NS01", "2,1,0,2")]
        public void ControlGoesToTheNextPaneInTheLayoutsOrder(string page, string order)
        {
            // Each order lists the active pane after each press. Sim04's "1,2,0,1" wraps after
            // three panes, and NS01's "2,1,0,2" follows the layout's own order, not index order.
            Assert.Equal("Normal|" + order, _display.Value["control" + page]);
        }

        [Fact]
        public void ControlOnTheFactoryPageWithTheBarAlternatesWithTheBar()
        {
            // Single pane plus bar: presses go to the bar and back, 1 then 0.
            Assert.Equal("1,0", _display.Value["controlFactoryBar"]);
        }

        [Fact]
        public void CancelRestoresTheLayoutAndPanePreservedWhenTheDialogOpened()
        {
            Dictionary<string, string> said = _selector.Value;

            Assert.Equal("AppSelectorPaneForm|DisplayType_Single", said["cancelOpen"]);
            // Cancel returns to TriWithSmall with pane 2, the state held when the dialog opened,
            // not the Single layout it showed.
            Assert.Equal("none|TriWithSmall|PlainPane@2", said["cancel"]);
        }

        /// <summary>
        /// The same quick key steps the selection (starting where the group was last left, and
        /// wrapping), Up/Down move it, another key switches group from its first page, Esc keeps
        /// the page, the timeout shows the selection.
        /// </summary>
        [Theory]
        [InlineData(1, "Sim03")]
        [InlineData(2, "Sim04")]
        [InlineData(3, "Sim02")]
        [InlineData(4, "Sim07")]
        [InlineData(5, "Sim10")]
        [InlineData(6, "Sim05")]
        [InlineData(8, "Sim09")]
        public void QuickKeysChooseThePageIds(int sequence, string page)
        {
            // Steps 0 and 7 are checked in the jobs test above, with the group form.
            Assert.Equal(page + "|True", _quick.Value["quick" + sequence]);
        }

        #endregion
    }
}
