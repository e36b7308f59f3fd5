/*
 * Computes the size and position of each display pane for the chosen layout and applies them to
 * pane controls. SetDisplayLayout fills two parallel arrays, sizes and locations, indexed by pane
 * number. ApplySizeAndLocationToPane reads a pane's entry using its PanePosition as the index.
 * ChangeAvailableHeightAndWidth stores the display area and rebuilds the arrays, so it has to run
 * before panes are placed; until then the arrays are null or hold zero sizes. When the instruments
 * bar is shown, the panes share the top 85% of the height and the bar takes an extra last slot in
 * both arrays.
 */
using System;
using System.Drawing;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Dialog;

namespace Torrimex.Navsuite.UI
{
    public class PaneLayoutManager
    {

        /// <summary>
        /// Entry i of both arrays belongs to the pane whose PanePosition is i; SetDisplayLayout
        /// replaces the arrays rather than resizing them.
        /// </summary>
        private Size[] _paneSizes;
        private Point[] _paneLocations;

        private Torrimex.Navsuite.Common.Enumerations.DisplayType _currentLayout = DisplayType.Single;
        private int _topMenuHeight = 0;
        private int _AvailableHeight = 0;
        /// <summary>
        /// The full height passed to ChangeAvailableHeightAndWidth; _AvailableHeight is derived
        /// from it on every layout, so the 0.85 reduction never compounds across calls.
        /// </summary>
        private int _AvailableHeightOriginal = 0;
        private int _AvailableWidth = 0;
        private bool _showInstrumentsBar = false;
        private bool _instrumentsBarDialog = false;


        private int AvailableHeight 
        {
            get { return _AvailableHeight; }
        }
        private int AvailableWidth 
        { get { return _AvailableWidth; } }

        /// <summary>
        /// Small panes of the TriWithSmall layout are half the height with a 4:3 width. Integer
        /// division comes first, so a height of 800 gives 400 high and (400 / 3) * 4 = 133 * 4 =
        /// 532 wide.
        /// </summary>
        private int SmallTriDisplayHeight
        {
            get { return _AvailableHeight / 2; }
        }
        private int SmallTriDisplayWidth
        {
            get { return (SmallTriDisplayHeight / 3) * 4; }
        }
        /// <summary>
        /// Small panes of TriWith3to1 are a third of the height with the same 4:3 rule: a height of
        /// 800 gives 266 high and (266 / 3) * 4 = 88 * 4 = 352 wide.
        /// </summary>
        private int SmallThreeToOneDisplayHeight
        {
            get { return _AvailableHeight / 3; }
        }
        private int SmallThreeToOneDisplayWidth
        {
            get { return (SmallThreeToOneDisplayHeight / 3) * 4; }
        }
        internal bool ShowInstrumentsBar
        {
            get { return _showInstrumentsBar; }
            set { _showInstrumentsBar = value; }
        }
        internal bool InstrumentsBarDialog
        {
            set { _instrumentsBarDialog = value; }
        }


        #region SetupLayout


        internal void SetDisplayLayout(DisplayType layout)
        {
            int numberOfPanes = GetNumberOfPanesForLayout(layout);
            // With the bar shown, an original height of 1000 leaves 850 for the panes, and the bar
            // gets the remaining 150 in its slot at the end of both arrays.
            if (_showInstrumentsBar)
            {
                numberOfPanes++;
                _AvailableHeight = (int)(_AvailableHeightOriginal * 0.85f);
            }
            else
            {
                _AvailableHeight = _AvailableHeightOriginal;
            }
            // Fresh arrays on each call, so a layout with fewer panes keeps no stale entries from
            // the previous one.
            _paneSizes = new Size[numberOfPanes];
            _paneLocations = new Point[numberOfPanes];
            _currentLayout = layout;
            switch (layout)
            {
                case DisplayType.Single:
                    SetDisplayLayoutSingle();
                    break;

                case DisplayType.BiHorizontalEqual:
                    SetDisplayLayoutBi();
                    break;

                case DisplayType.TriWithSmall:
                    SetDisplayLayoutTri();
                    break;

                case DisplayType.QuadEqual:
                    SetDisplayLayoutQuad();
                    break;

                case DisplayType.TriWith3to1:
                    SetDisplayLayout3To1();
                    break;

                // An unknown layout counts one pane but fills nothing, so that slot keeps
                // Size.Empty and Point(0, 0); ApplySizeAndLocationToPane then skips the size but
                // still moves the pane to the origin.
                default:
                    break;
            }
            // The bar is written after the layout's panes, so it lands in the last index,
            // numberOfPanes - 1.
            if (_showInstrumentsBar)
            {
                _paneSizes.SetValue(GetAPaneSize(PaneSize.InstrumentsBar), numberOfPanes - 1);
                _paneLocations.SetValue(GetAPaneLocation(PanePosition.InstrumentsBar), numberOfPanes - 1);
            }
        }
        private void SetDisplayLayoutSingle()
        {
            _paneSizes.SetValue(GetAPaneSize(PaneSize.Single), 0);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.Single), 0);            
        }

        private void SetDisplayLayoutBi()
        {
            _paneSizes.SetValue(GetAPaneSize(PaneSize.Dual), 0);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.BiLeft), 0);
            _paneSizes.SetValue(GetAPaneSize(PaneSize.Dual), 1);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.BiRight), 1);
        }

        private void SetDisplayLayoutTri()
        {
            _paneSizes.SetValue(GetAPaneSize(PaneSize.TriLargeLoc0), 0);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.TriLargeAndSmall), 0);
            _paneSizes.SetValue(GetAPaneSize(PaneSize.TriSmall), 1);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.TriTopRightQuarter), 1);
            _paneSizes.SetValue(GetAPaneSize(PaneSize.TriSmall), 2);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.TriBottomRightQuarter), 2);
        }

        private void SetDisplayLayoutQuad()
        {
            _paneSizes.SetValue(GetAPaneSize(PaneSize.Quad), 0);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.QuadTopLeft), 0);
            _paneSizes.SetValue(GetAPaneSize(PaneSize.Quad), 1);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.QuadBottomRight), 1);
            _paneSizes.SetValue(GetAPaneSize(PaneSize.Quad), 2);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.QuadBottomLeft), 2);
            _paneSizes.SetValue(GetAPaneSize(PaneSize.Quad), 3);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.QuadTopRight), 3);
        }

        private void SetDisplayLayout3To1()
        {
            // Slot 0 is the large pane, which takes the width left beside a column of three
            // stacked small panes in slots 1 to 3.
            _paneSizes.SetValue(GetAPaneSize(PaneSize.TriSmallAndLarge), 0);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.TriWith3to1LargeAndSmall), 0);
            _paneSizes.SetValue(GetAPaneSize(PaneSize.TriWith3to1Small), 1);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.TriWith3to1TopRightThird), 1);
            _paneSizes.SetValue(GetAPaneSize(PaneSize.TriWith3to1Small), 2);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.TriWith3to1MidRightThird), 2);
            _paneSizes.SetValue(GetAPaneSize(PaneSize.TriWith3to1Small), 3);
            _paneLocations.SetValue(GetAPaneLocation(PanePosition.TriWith3to1BottomRightThird), 3);
        }


        #endregion SetupLayout                


        #region Size and location calculation methods


        //Stores the available display area and reapplies the current layout
        internal void ChangeAvailableHeightAndWidth(int displayHeight, int displayWidth, int topMenuHeight)
        {
            _AvailableWidth = displayWidth;
            _AvailableHeight = displayHeight;
            _AvailableHeightOriginal = displayHeight;
            _topMenuHeight = topMenuHeight;
            SetDisplayLayout(_currentLayout);
        }


        //When given a Pane Size will calculate and return the size for corresponding DataPanel
        private Size GetAPaneSize(PaneSize sizeRequested)
        {
            Size calculatedSize = new Size(0, 0);
            // With _instrumentsBarDialog set, the Single, Dual, TriLargeLoc0, Quad and
            // TriSmallAndLarge heights use the full original height, for example 1000 rather than
            // 850; the small-pane sizes still derive from _AvailableHeight.
            int availableHeight = _instrumentsBarDialog?_AvailableHeightOriginal:_AvailableHeight;
            switch (sizeRequested)
            {
                case PaneSize.Single:
                    calculatedSize = new Size(AvailableWidth, availableHeight);
                    break;
                case PaneSize.Dual:
                    calculatedSize = new Size(AvailableWidth / 2, availableHeight);
                    break;
                case PaneSize.TriLargeLoc0:
                    calculatedSize = new Size(AvailableWidth - SmallTriDisplayWidth, availableHeight);
                    break;
                case PaneSize.TriSmall:
                    calculatedSize = new Size(SmallTriDisplayWidth, SmallTriDisplayHeight);
                    break;
                case PaneSize.Quad:
                    calculatedSize = new Size(AvailableWidth / 2, availableHeight / 2);
                    break;
                case PaneSize.TriSmallAndLarge:
                    calculatedSize = new Size(AvailableWidth - SmallThreeToOneDisplayWidth, availableHeight);
                    break;
                case PaneSize.TriWith3to1Small:
                    calculatedSize = new Size(SmallThreeToOneDisplayWidth, SmallThreeToOneDisplayHeight);
                    break;
                case PaneSize.InstrumentsBar:
                    // The bar's height is what the 0.85 reduction removed, 1000 - 850 = 150 in the
                    // earlier example. It is 0 when the bar is hidden, because both heights are
                    // then equal.
                    calculatedSize = new Size(AvailableWidth, _AvailableHeightOriginal - _AvailableHeight);
                    break;
                default:
                    break;
            }
            return calculatedSize;
        }

        //When given a Pane Position will calculate and return the location of the specified DataPanel
        internal Point GetAPaneLocation(PanePosition positionRequested)
        {

            Point calculatedLocation = new Point(0, 0);

            switch (positionRequested)
            {
                case PanePosition.Single:
                case PanePosition.BiRight:
                case PanePosition.TriBottomRightQuarter:
                case PanePosition.QuadTopRight:
                case PanePosition.TriWith3to1BottomRightThird:
                    //X = 0
                    calculatedLocation = new Point(0, _topMenuHeight);
                    break;

                case PanePosition.BiLeft:
                case PanePosition.QuadTopLeft:
                    //X = AvailableWidth / 2
                    calculatedLocation = new Point(AvailableWidth / 2, _topMenuHeight);
                    break;

                case PanePosition.TriLargeAndSmall:
                    // The large tri pane starts to the right of the small panes' width, 532 in the
                    // earlier example, and its TriLargeLoc0 size spans the rest.
                    calculatedLocation = new Point(SmallTriDisplayWidth, _topMenuHeight);
                    break;
                case PanePosition.TriTopRightQuarter:
                    calculatedLocation = new Point(0, SmallTriDisplayHeight + _topMenuHeight);
                    break;

                case PanePosition.QuadBottomLeft:
                    // The bottom row of the quad grid starts at half the available height below
                    // the menu, for example 425 + 30 = 455 for a height of 850 and a 30 pixel
                    // menu.
                    calculatedLocation = new Point(0, (AvailableHeight / 2) + _topMenuHeight);
                    break;
                case PanePosition.QuadBottomRight:
                    calculatedLocation = new Point(AvailableWidth / 2, AvailableHeight / 2 + _topMenuHeight);
                    break;

                case PanePosition.TriWith3to1LargeAndSmall:
                    calculatedLocation = new Point(SmallThreeToOneDisplayWidth, _topMenuHeight);
                    break;
                case PanePosition.TriWith3to1MidRightThird:
                    calculatedLocation = new Point(0, SmallThreeToOneDisplayHeight + _topMenuHeight);
                    break;
                case PanePosition.TriWith3to1TopRightThird:
                    calculatedLocation = new Point(0, (SmallThreeToOneDisplayHeight * 2) + _topMenuHeight);
                    break;
                case PanePosition.InstrumentsBar:
                    // The bar starts right below the panes' reduced height: with 850 available and
                    // a 30 pixel menu, it sits at y = 880.
                    calculatedLocation = new Point(0, AvailableHeight + _topMenuHeight);
                    break;
                case PanePosition.Dialog:
                    // The top-left of the pane area below the menu; ApplySizeAndLocationToPane
                    // converts this point to screen coordinates for dialogs.
                    calculatedLocation = new Point(0, _topMenuHeight);
                    break;
                default:
                    break;

            }
            return calculatedLocation;
        }

        internal void ApplySizeAndLocationToPane(PaneBaseControl thePane)
        {
            if (thePane == null) { return; }

  
            // PanePosition doubles as the index into the layout arrays.
            int paneNumber = thePane.PanePosition;


            Size currentSize = thePane.Size;
            Point currentLocation = thePane.Location;


            Size newSize = Size.Empty;

            //default to empty point as it means something different
            Point newLocation = new Point(-10, -10);


            // A maximized pane ignores its slot and takes the Single size and location; that
            // Single height is 850 rather than 1000 when the bar is shown and isn't a dialog.
            if (thePane.PaneIsMaximized)
            {
                newSize = GetAPaneSize(PaneSize.Single);
                newLocation = GetAPaneLocation(PanePosition.Single);
            }
            else if (thePane is ButtonMatrixPaneForm)
            {
                newSize = GetAPaneSize(PaneSize.Single);
                if (_showInstrumentsBar && !_instrumentsBarDialog)
                {
                   // Undoes the 0.85 strip reduction so the button matrix covers the full height;
                   // 850 * (1 / 0.85) gives 1000. With the strip as a dialog the single size is
                   // already the full height.
                   newSize.Height = (int)(newSize.Height * (1 / 0.85));
                }
                newLocation = GetAPaneLocation(PanePosition.Single);
            }
            else
            {
                // A pane number beyond the current layout leaves the sentinels in place, so the
                // pane is neither resized nor moved.
                if (_paneSizes != null && _paneSizes.Length > paneNumber)
                {
                    newSize = _paneSizes[paneNumber];
                }

                if (_paneLocations != null && _paneLocations.Length > paneNumber)
                {
                    newLocation = _paneLocations[paneNumber];
                }
            }


            // PaneHasResized is called only when the size actually changes, and never for
            // Size.Empty, which marks that no size was found.
            if (currentSize != newSize && newSize != Size.Empty)
            {
                thePane.Size = newSize;
                thePane.PaneHasResized();
            }

            // change location
            if (currentLocation != newLocation && newLocation.X != -10)
            {
                thePane.Location = newLocation;
            }

            // Runs on every call, even when nothing else changed, converting the dialog location
            // from main-form client coordinates to screen coordinates.
            thePane.DialogLocation = SingletonApplicationContext.MainForm.PointToScreen(GetAPaneLocation(PanePosition.Dialog));
        }


        #endregion SizeAndLocation


        #region Private methods


        /// <summary>
        /// TriWith3to1 shares the count of four with QuadEqual, as one large pane plus three small
        /// ones; unknown layouts fall back to one.
        /// </summary>
        private int GetNumberOfPanesForLayout(DisplayType layout)
        {
            int number;
            switch (layout)
            {
                case DisplayType.Single:
                    number = 1;
                    break;
                case DisplayType.BiHorizontalEqual:
                    number = 2;
                    break;
                case DisplayType.TriWithSmall:
                    number = 3;
                    break;
                case DisplayType.QuadEqual:
                case DisplayType.TriWith3to1:
                    number = 4;
                    break;
                default:
                    number = 1;
                    break;
            }
            return number;
        }

        #endregion
    }




}
