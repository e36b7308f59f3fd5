using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.UICanvas
{
    /// <summary>
    /// The pointer: its type (shown as the matching cursor), whether it is showing, and the
    /// features of the pointing device (mouse buttons when a mouse is connected).
    /// </summary>
    public class CursorManager
    {
        private static readonly CursorManager _instance = new CursorManager();

        private readonly HashSet<CursorFeature> _features = new HashSet<CursorFeature>();
        private CursorType _cursorType = CursorType.View;
        private bool _isCursorShowing = true;

        private CursorManager()
        {
            if (AppSettingsHelper.IsMouseConnected)
            {
                _features.Add(CursorFeature.MouseButtonPress);
            }
        }

        public static CursorManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The cursor type; setting it shows the matching cursor.
        /// </summary>
        public CursorType CursorType
        {
            get { return _cursorType; }
            set
            {
                _cursorType = value;
                Cursor.Current = GetCursor(value);
            }
        }

        public bool IsCursorShowing
        {
            get { return _isCursorShowing; }
        }

        public void CursorShowing(bool show)
        {
            if (show == _isCursorShowing)
            {
                return;
            }
            _isCursorShowing = show;
            if (show)
            {
                Cursor.Show();
            }
            else
            {
                Cursor.Hide();
            }
        }

        public bool HasFeature(CursorFeature feature)
        {
            return _features.Contains(feature);
        }

        public bool MissingFeature(CursorFeature feature)
        {
            return !_features.Contains(feature);
        }

        private static Cursor GetCursor(CursorType type)
        {
            switch (type)
            {
                case CursorType.CrossHair:
                    return Cursors.Cross;
                case CursorType.ArrowRight:
                    return Cursors.Arrow;
                case CursorType.AlarmWarning:
                    return Cursors.No;
                case CursorType.Pan:
                    return Cursors.SizeAll;
                case CursorType.Bump:
                    return Cursors.Hand;
                default:
                    return new Cursor(Path.Combine(AppSettingsHelper.NavsuiteStaticDataDirectory, Path.Combine("Cursors", "view.cur")));
            }
        }
    }
}
