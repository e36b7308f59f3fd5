using System;
using Torrimex.Navsuite.ClientChannels;

namespace Torrimex.Navsuite.ClientChannelHandling
{
    public class ClientChannelHandler
    {
        public static ClientChannelHandler Instance { get; } = new ClientChannelHandler();
        public IClientChannels ClientChannels { get; set; }
        public bool Initialized { get; set; }
        public void Initialize()
        {
            throw new NotImplementedException();
        }
        public void ShutDown()
        {
            throw new NotImplementedException();
        }
    }
}
