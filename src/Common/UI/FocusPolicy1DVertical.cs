namespace Torrimex.Navsuite.Common.UI
{
    /// <summary>
    /// Focus moves along one column: down (or to the front) is the next control, up the one
    /// before; with wrapping the ends join.
    /// </summary>
    public class FocusPolicy1DVertical
    {
        /// <summary>
        /// The index the request moves to from the current one, or -1 when it cannot move.
        /// </summary>
        public int Next(int current, int count, FocusRequest request, bool wrap)
        {
            int next = current;
            switch (request)
            {
                case FocusRequest.MoveDown:
                case FocusRequest.FrontFocus:
                    next = current + 1;
                    break;
                case FocusRequest.MoveUp:
                    next = current - 1;
                    break;
            }
            if (wrap)
            {
                return (next + count) % count;
            }
            return next >= 0 && next < count ? next : -1;
        }
    }
}
