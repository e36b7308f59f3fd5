using System;
using System.Collections.Concurrent;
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
        private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        static Gui()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in _work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception exception)
                    {
                        failure = exception;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null)
            {
                throw new TargetInvocationException(failure);
            }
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
