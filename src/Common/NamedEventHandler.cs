using System;

namespace Torrimex.Navsuite.Common
{
    public class NamedEventHandler
    {
        public static NamedEventHandler Instance { get; } = new NamedEventHandler();
        public void Shutdown()
        {
            throw new NotImplementedException();
        }
    }
}
