using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.UI;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The application's message loop and the way onto its GUI thread. RunApp runs the loop with
    /// the splash screen as its first form; Invoke runs a delegate on the loop's thread.
    /// </summary>
    public static class SingletonApplicationContext
    {
        #region Fields

        private static Control _marshaller;
        private static bool _allowInvoke = true;

        #endregion

        #region Properties

        /// <summary>
        /// The main window (frmMain) once it has been created, otherwise null.
        /// </summary>
        public static Form MainForm
        {
            get
            {
                return SingletonRegistry.GetInstantiationState(typeof(frmMain)) == InstantiationState.Instantiated
                    ? frmMain.Instance
                    : null;
            }
        }

        /// <summary>
        /// When false, Invoke does nothing (set while the application restarts).
        /// </summary>
        public static bool AllowInvoke
        {
            get { return _allowInvoke; }
            set { _allowInvoke = value; }
        }

        #endregion

        #region Message loop

        /// <summary>
        /// Runs the application message loop on the calling thread, which becomes the GUI thread,
        /// with the splash screen as the first form. Returns when the loop ends.
        /// </summary>
        public static void RunApp(Form splash)
        {
            // Reading Handle creates the window that Invoke posts to, on this thread.
            _marshaller = new Control();
            IntPtr handle = _marshaller.Handle;
            try
            {
                Application.Run(new ApplicationContext(splash));
            }
            finally
            {
                Control marshaller = _marshaller;
                _marshaller = null;
                marshaller.Dispose();
            }
        }

        #endregion

        #region Invoke

        /// <summary>
        /// Runs the delegate on the GUI thread and waits for it.
        /// </summary>
        public static void Invoke(Delegate method)
        {
            Invoke(method, false, null);
        }

        /// <summary>
        /// Runs the delegate on the GUI thread; with asynchronous true a call from another thread
        /// is queued and not waited for.
        /// </summary>
        public static void Invoke(Delegate method, bool asynchronous)
        {
            Invoke(method, asynchronous, null);
        }

        /// <summary>
        /// Runs the delegate with the arguments on the GUI thread. On the GUI thread itself, or
        /// when no message loop runs, it is called directly; from another thread it is waited
        /// for unless asynchronous is true. Nothing happens while AllowInvoke is false.
        /// </summary>
        public static void Invoke(Delegate method, bool asynchronous, object[] args)
        {
            if (!_allowInvoke)
            {
                return;
            }
            if (args == null && method is EventHandler)
            {
                // As Windows Forms calls an event handler given no arguments.
                args = new object[] { null, EventArgs.Empty };
            }
            Control marshaller = _marshaller;
            if (marshaller == null || !marshaller.InvokeRequired)
            {
                try
                {
                    method.DynamicInvoke(args);
                }
                catch (TargetInvocationException exception)
                {
                    ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
            }
            else if (asynchronous)
            {
                marshaller.BeginInvoke(method, args);
            }
            else
            {
                marshaller.Invoke(method, args);
            }
        }

        #endregion
    }
}
