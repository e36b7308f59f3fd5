using System;

namespace Torrimex.Toolkit.NetworkTools
{
    public class SocketManager
    {
        public static SocketManager Instance { get; } = new SocketManager();
        public void CloseAll()
        {
            throw new NotImplementedException();
        }
    }
}
