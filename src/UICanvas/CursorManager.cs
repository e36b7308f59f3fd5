using System;

namespace Torrimex.Navsuite.UICanvas
{
    public class CursorManager
    {
        public static CursorManager Instance { get; } = new CursorManager();
        public CursorType CursorType { get; set; }
        public bool IsCursorShowing { get; set; }
        public void CursorShowing(bool show)
        {
            throw new NotImplementedException();
        }
        public bool HasFeature(CursorFeature feature)
        {
            throw new NotImplementedException();
        }
        public bool MissingFeature(CursorFeature feature)
        {
            throw new NotImplementedException();
        }
    }
}
