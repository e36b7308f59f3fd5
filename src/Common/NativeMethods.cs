namespace Torrimex.Navsuite.Common
{
    public static class NativeMethods
    {
        /// <summary>
        /// These are the Win32 window message ids, as seen in Message.Msg.
        /// </summary>
        public const int WM_QUERYENDSESSION = 0x0011;
        public const int WM_POWERBROADCAST = 0x0218;
    }
}
