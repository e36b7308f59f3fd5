using System.Collections.Generic;
using System.Net.Sockets;

namespace Torrimex.Toolkit.NetworkTools
{
    /// <summary>
    /// Keeps the sockets the program opens, so they can all be closed at shutdown.
    /// </summary>
    public class SocketManager
    {
        private static readonly SocketManager _instance = new SocketManager();

        private readonly List<Socket> _sockets = new List<Socket>();

        public static SocketManager Instance
        {
            get { return _instance; }
        }

        public void CloseAll()
        {
            lock (_sockets)
            {
                foreach (Socket socket in _sockets)
                {
                    socket.Close();
                }
                _sockets.Clear();
            }
        }
    }
}
