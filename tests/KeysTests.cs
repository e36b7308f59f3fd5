using System;
using System.Collections.Generic;
using Xunit;

namespace Torrimex.Navsuite.Tests
{
    /// <summary>
    /// Keys, mouse, keypads and Ctrl shortcuts on the main window, each scenario one start of the
    /// harness (behind the security check): keys go through the program's message filter, keypads
    /// through the OP30 stand-in's own calls. A start is shared by the tests that read it.
    /// </summary>
    public class KeysTests
    {
        /// <summary>
        /// Each Lazy starts its harness process once, on the first test that reads it, and every
        /// later test of that scenario reads the same printed values. The settings follow as name,
        /// value pairs.
        /// </summary>
        private static readonly Lazy<Dictionary<string, string>> Standard = new Lazy<Dictionary<string, string>>(() =>
            MainWindowTests.Start("keys", "EnableCursorHiding", "true", "ShowDiagnostics", "true"));

        /// <summary>
        /// The channel dump filter is set to a pattern that cannot compile, so CtrlShortcutsAct can
        /// find the dump's regex error in this start's log.
        /// </summary>
        private static readonly Lazy<Dictionary<string, string>> Lornevia = new Lazy<Dictionary<string, string>>(() =>
            MainWindowTests.Start("keys_lornevia", "Product", "Lornevia", "Features", "+WR", "DebugBacklight", "true", "ChannelDumpFilter", "("));

        private static readonly Lazy<Dictionary<string, string>> Nav50 = new Lazy<Dictionary<string, string>>(() =>
            MainWindowTests.Start("keys_nav50", "Product", "Nav50"));

        private static readonly Lazy<Dictionary<string, string>> Keypads = new Lazy<Dictionary<string, string>>(() =>
            MainWindowTests.Start("keys_keypads"));

        private static Dictionary<string, string> Run(string scenario)
        {
            // Any scenario name other than the first three reads the keypads start.
            Dictionary<string, string> said = scenario == "keys" ? Standard.Value
                : scenario == "keys_lornevia" ? Lornevia.Value
                : scenario == "keys_nav50" ? Nav50.Value
                : Keypads.Value;
            // A harness step that failed prints a name starting with stepError. That fails every
            // test reading this start, not just the one about the step.
            Assert.DoesNotContain(said.Keys, key => key.StartsWith("stepError"));
            return said;
        }

        #region Jobs

        [Fact]
        public void EnterAndEscCloseThePaneDialogs()
        {
            Dictionary<string, string> said = Run("keys");

            Assert.Equal("Test Values", said["ctrlMDialog"]);
            Assert.Equal("none", said["afterTick"]);
            Assert.Equal("Channels Snapshot", said["ctrlDDialog"]);
            Assert.Equal("none", said["afterCross"]);
        }

        [Fact]
        public void PlusAndMinusZoomTheActivePane()
        {
            Assert.Equal("1,1", Run("keys")["chartZoom"]);
        }

        [Fact]
        public void TheWheelMovesTheFocus()
        {
            // Both reads return the one cached start, so no second harness run happens.
            Assert.Equal("btnChart", Run("keys")["focusAfterWheelUp"]);
            Assert.Equal("btnRadar", Run("keys")["focusAfterWheelDown"]);
        }

        [Fact]
        public void TheKeypadsArrowsMoveTheFocusAsTheArrowsDo()
        {
            Dictionary<string, string> said = Run("keys");

            Assert.Equal("btnRadar", said["focusAfterDown"]);
            Assert.Equal("btnSounder", said["focusAfterKeypad2"]);
            Assert.Equal("btnRadar", said["focusAfterKeypad8"]);
        }

        [Fact]
        public void AKeyOnAnEnumBoxSelectsTheValueStartingWithIt()
        {
            Dictionary<string, string> said = Run("keys");

            Assert.Equal("Feet", said["enumBoxAfterF"]);
            Assert.Equal("5 m", said["enumBoxAfter5"]);
        }

        [Fact]
        public void F5ShowsTheChartAndPublishesTheVesselPositionAndTheMobEventTellsEveryPane()
        {
            Dictionary<string, string> said = Run("keys");

            Assert.Equal("DisplayType_Single", said["layoutAfterMob"]);
            Assert.Equal("ChartPaneForm", said["activeAfterMob"]);
            Assert.Equal("50.80N 1.10W", said["mobPosition"]);
            Assert.Equal("1", said["mobs"]);
        }

        [Fact]
        public void F4ShowsTheBoatOnEveryPane()
        {
            Assert.Equal("1,1", Run("keys")["showBoat"]);
        }

        [Fact]
        public void F6SavesAnEventMarkAtTheVesselAndTellsEveryPane()
        {
            Dictionary<string, string> said = Run("keys");

            Assert.Equal("1,1", said["eventMarks"]);
            Assert.Contains("Name=Event 1", said["marksFile"]);
            Assert.Contains("Position=50.80N 1.10W", said["marksFile"]);
        }

        [Fact]
        public void F7ShowsTheAlarmLog()
        {
            Assert.Equal("True", Run("keys")["alarmLogShown"]);
        }

        [Fact]
        public void F8OnNav50ShowsTheVolumeSliderThatAcceptsOrRestores()
        {
            Dictionary<string, string> said = Run("keys_nav50");

            Assert.Equal("True", said["sliderShown"]);
            Assert.Equal("Volume", said["sliderTitle"]);
            // Sliding moved the volume to 53 and accepting kept it. The second slide took it to
            // 52, and the cancel put back the 53 held before that slide.
            Assert.Equal("53", said["volumeWhileSliding"]);
            Assert.Equal("53", said["volumeAfterAccept"]);
            Assert.Equal("False", said["sliderAfterAccept"]);
            Assert.Equal("52", said["volumeWhileSlidingAgain"]);
            Assert.Equal("53", said["volumeAfterCancel"]);
            Assert.Equal("False", said["sliderAfterCancel"]);
            Assert.Contains("Stand-in: system volume set to 53", said["log"]);
        }

        [Fact]
        public void LorneviaPowerKeyOpensTheBacklightFormWhoseKeysChangeIt()
        {
            Dictionary<string, string> said = Run("keys_lornevia");

            Assert.Equal("True", said["backlightOpen"]);
            // The zoom keys left the brightness at 90 and the cycle key at 75. The tick closes the
            // form with 75 kept, and the later cancel leaves it at 75.
            Assert.Equal("90", said["brightnessAfterZoomKeys"]);
            Assert.Equal("75", said["brightnessAfterCycle"]);
            Assert.Equal("False", said["backlightOpenAfterTick"]);
            Assert.Equal("75", said["brightnessAfterTick"]);
            Assert.Equal("75", said["brightnessAfterCancel"]);
        }

        [Fact]
        public void LorneviaF4AndF6OpenTheChartsGoToAndWrtPanels()
        {
            Dictionary<string, string> said = Run("keys_lornevia");

            Assert.Equal("GoToPanel", said["panelAfterF4"]);
            Assert.Equal("WRTPanel", said["panelAfterF6"]);
            Assert.Equal("Menu", said["modeAfterF6"]);
        }

        [Fact]
        public void LorneviaLongF3OpensQuickRestartWhoseTickRestarts()
        {
            Dictionary<string, string> said = Run("keys_lornevia");

            Assert.Equal("True", said["quickRestartOpen"]);
            Assert.Equal("1", said["restartRequests"]);
        }

        [Fact]
        public void LorneviaLongPowerPressPowersDown()
        {
            Dictionary<string, string> said = Run("keys_lornevia");

            Assert.Equal("True", said["mainWindowClosed"]);
            Assert.Equal("Normal", said["exitCode"]);
        }

        [Fact]
        public void AClickOnAnInactivePaneOnlyActivatesIt()
        {
            Dictionary<string, string> said = Run("keys");

            // The first click on the inactive pane is swallowed on both counts printed. Once that
            // pane is active, the second click passes.
            Assert.Equal("True/True", said["firstClickSwallowed"]);
            Assert.Equal("ChartPaneForm", said["activeAfterClick"]);
            Assert.Equal("False/False", said["secondClickSwallowed"]);
        }

        [Fact]
        public void ARightClickSwitchesToTheArrowCursorThenActsAsCross()
        {
            Dictionary<string, string> said = Run("keys");

            Assert.Equal("ArrowRight", said["cursorAfterRightClick"]);
            Assert.Equal("none", said["dialogAfterSecondRightClick"]);
        }

        [Fact]
        public void LorneviaLongF2ShowsTheCrossHairCursor()
        {
            Assert.Equal("CrossHair", Run("keys_lornevia")["cursorAfterLongF2"]);
        }

        [Fact]
        public void TheCursorHidesAfterASecondAndShowsOnAMove()
        {
            Dictionary<string, string> said = Run("keys");

            Assert.Equal("False", said["cursorShowingAfterASecond"]);
            Assert.Equal("True", said["cursorShowingAfterMove"]);
        }

        [Fact]
        public void InputIsSwallowedWhileDisabled()
        {
            Dictionary<string, string> said = Run("keys");

            Assert.Equal("True", said["disabledKeySwallowed"]);
            Assert.Equal("True", said["disabledClickSwallowed"]);
            Assert.Equal("ChartPaneForm", said["activeWhileDisabled"]);
        }

        [Fact]
        public void CtrlShortcutsAct()
        {
            Dictionary<string, string> said = Run("keys");

            Assert.Equal("True", said["masterStatusDialog"]);
            Assert.StartsWith("This has been written to the log file as well", said["ctrlTBox"]);
            Assert.StartsWith("Memory was ", said["ctrlGBox"]);
            Assert.StartsWith("Exe:Navsuite, Version=", said["ctrlABox"]);
            Assert.Matches("Info Default: Cursor=\\w+ UIMode=\\w+ OP30=\\w+ StickyMenu=\\w+ Pane=ChartPaneForm", said["log"]);
            // This restart request and the closed main window are among the Ctrl shortcuts'
            // effects in this start.
            Assert.Equal("1", said["restartRequests"]);
            Assert.Equal("True", said["mainWindowClosed"]);
            // This check reads the Lornevia start, the one whose dump filter is set to the pattern
            // that cannot compile.
            Assert.Contains("Channel dump error: regex invalid `(`", Run("keys_lornevia")["log"]);
        }

        [Fact]
        public void KeypadsAreIdentifiedOnceNoneIsDirty()
        {
            Dictionary<string, string> said = Run("keys_keypads");

            // No keypad is identified while any is dirty. Once all are clean, both printed counts
            // are 1.
            Assert.Equal("0", said["identifiedWhileDirty"]);
            Assert.Equal("1,1", said["identifiedOnceClean"]);
        }

        [Fact]
        public void DataSourceAutoSelectionShowsFillsAndHidesTheProgressFormLater()
        {
            Dictionary<string, string> said = Run("keys_keypads");

            // The progress form is not up while the selection call runs. It shows later, titled
            // and filled to 100, and is gone after completion.
            Assert.Equal("False", said["progressFormInCall"]);
            Assert.Equal("True,Auto Data Source Selection,True,100", said["progressForm"]);
            Assert.Equal("False", said["progressFormAfterCompleted"]);
        }

        #endregion

        #region Rules

        /// <summary>
        /// A selection selects the data sources on the bus: none on it leaves NoDataSources true.
        /// </summary>
        [Fact]
        public void NoDataSourcesFollowsWhatIsOnTheBus()
        {
            Dictionary<string, string> said = Run("keys_keypads");

            // The suffix is the number of data sources on the bus: with 0 none is selected, with 1
            // one is.
            Assert.Equal("True", said["noDataSources0"]);
            Assert.Equal("False", said["noDataSources1"]);
        }

        /// <summary>
        /// Tick and cross go to the first open of: quick restart, backlight, quick access, pane.
        /// </summary>
        [Theory]
        [InlineData("keys", "quickAccessAfterCross", "False", "dialogAfterCross", "Channels Snapshot")]
        [InlineData("keys_lornevia", "quickRestartAfterCross", "False", "backlightAfterFirstCross", "True")]
        [InlineData("keys_lornevia", "backlightAfterSecondCross", "False", "brightnessAfterCancel", "75")]
        public void TickAndCrossGoToTheFirstOpenForm(string scenario, string closed, string closedValue, string kept, string keptValue)
        {
            // Each row names a form that the tick or cross closed and a value showing that the
            // next form in the order was left alone.
            Dictionary<string, string> said = Run(scenario);

            Assert.Equal(closedValue, said[closed]);
            Assert.Equal(keptValue, said[kept]);
        }

        /// <summary>
        /// A press held 1.5 s is long: on Lornevia it runs the long action instead of the short
        /// one; elsewhere it only cancels the short one (and the hold timer stops, so it cannot
        /// cancel a later short press).
        /// </summary>
        [Theory]
        [InlineData("keys_lornevia", "modeAfterShortF9", "Pan")]
        [InlineData("keys_lornevia", "modeAfterLongF9", "Menu")]
        [InlineData("keys", "showBoatAfterLongF4", "1")]
        [InlineData("keys", "holdTimerAfterLongF4", "False")]
        public void LongAndShortPressesDiffer(string scenario, string name, string value)
        {
            // On the standard product a long F4 leaves showBoat at 1, the count of the one short
            // F4, and the hold timer stops afterwards.
            Assert.Equal(value, Run(scenario)[name]);
        }

        /// <summary>
        /// Arrows pan a pane with a canvas on the Standard product, and their release ends the
        /// pan; with Ctrl held they move the focus instead.
        /// </summary>
        [Fact]
        public void ArrowsPanUnlessCtrlIsHeld()
        {
            Dictionary<string, string> said = Run("keys");

            // With Ctrl held the pan count stays 0, because the arrows then move the focus.
            Assert.Equal("1,1", said["chartPan"]);
            Assert.Equal("0", said["chartPanWithCtrl"]);
        }

        /// <summary>
        /// While startup waits, a keypad that is unclaimed or already ours is claimed (master and
        /// local group) and announced; one claimed by another display is left; after startup none
        /// is claimed.
        /// </summary>
        [Fact]
        public void KeypadsAreClaimedByTheRule()
        {
            Dictionary<string, string> said = Run("keys_keypads");

            // The keypad claimed by another display keeps master 77. The unclaimed one takes
            // master 1001 in group 0.
            Assert.Equal("77", said["othersMasterId"]);
            Assert.Equal("1001", said["unclaimedMasterId"]);
            Assert.Equal("0", said["unclaimedGroupId"]);
            Assert.Equal("4343", said["claimEvent1"]);
            Assert.Equal("0", said["oursGroupId"]);
            Assert.Equal("4242", said["claimEvent2"]);
            // Only the two startup claims happen, and a keypad still unclaimed after startup keeps
            // master 0.
            Assert.Equal("2", said["claimsAfterStartup"]);
            Assert.Equal("0", said["unclaimedMasterIdAfterStartup"]);
        }

        #endregion
    }
}
