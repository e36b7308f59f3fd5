using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.Tests
{
    /// <summary>
    /// Test helpers: every form is made and driven on one GUI thread, as in the program;
    /// private members are reached by reflection; the data share is reset.
    /// </summary>
    internal static class Gui
    {
        private static readonly Control _invoker = StartGuiThread();

        /// <summary>
        /// The GUI thread idles in a message loop; work reaches it through a control made on it,
        /// so it also runs inside the program's own (and modal) message loops.
        /// </summary>
        private static Control StartGuiThread()
        {
            Control invoker = null;
            using (ManualResetEventSlim ready = new ManualResetEventSlim())
            {
                Thread thread = new Thread(() =>
                {
                    invoker = new Control();
                    invoker.CreateControl();
                    IntPtr handle = invoker.Handle;
                    ready.Set();
                    while (true)
                    {
                        // The program's Application.Exit ends this loop too; it starts again.
                        Application.Run();
                    }
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }
            return invoker;
        }

        /// <summary>
        /// Runs the action on the GUI thread and waits for it.
        /// </summary>
        public static void Run(Action action)
        {
            Exception failure = null;
            _invoker.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    failure = exception;
                }
            }));
            if (failure != null)
            {
                throw new TargetInvocationException(failure);
            }
        }

        /// <summary>
        /// Starts the action on the GUI thread without waiting for it.
        /// </summary>
        public static void Post(Action action)
        {
            _invoker.BeginInvoke(new MethodInvoker(action));
        }

        /// <summary>
        /// Pumps messages until the condition holds or the time runs out.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, int timeoutMilliseconds = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMilliseconds)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public static T Get<T>(object target, string name)
        {
            Type type = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)field.GetValue(instance);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            try
            {
                return method.Invoke(instance, args);
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException;
            }
        }

        /// <summary>
        /// Empties the NSData share and returns its folder.
        /// </summary>
        public static string ResetShare()
        {
            string share = AppSettingsHelper.NSDataDirectory;
            if (Directory.Exists(share))
            {
                Directory.Delete(share, true);
            }
            Directory.CreateDirectory(share);
            return share;
        }
    }
}
