using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common
{
    public static class SingletonApplicationContext
    {
        public static Form MainForm { get; set; }
        public static bool AllowInvoke { get; set; }
        public static void RunApp(Form splash)
        {
            throw new NotImplementedException();
        }
        public static void Invoke(Delegate method)
        {
            throw new NotImplementedException();
        }
        public static void Invoke(Delegate method, bool flag)
        {
            throw new NotImplementedException();
        }
        public static void Invoke(Delegate method, bool flag, object[] args)
        {
            throw new NotImplementedException();
        }
    }
}
