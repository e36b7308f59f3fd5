using System.Threading;

namespace Torrimex.Navsuite.Common
{
    public static class ThreadKiller
    {
        private const int JoinTimeoutMilliseconds = 1000;

        /// <summary>
        /// Interrupts the thread, waits briefly for it to end, aborts it if it has not, and
        /// clears the reference. The calling thread itself is aborted at once.
        /// </summary>
        public static void Kill(ref Thread thread)
        {
            if (thread == Thread.CurrentThread)
            {
                thread = null;
                Thread.CurrentThread.Abort();
            }
            if (thread != null)
            {
                thread.Interrupt();
                if (!thread.Join(JoinTimeoutMilliseconds))
                {
                    thread.Abort();
                }
                thread = null;
            }
        }
    }
}
