using System;
using System.Text.RegularExpressions;

namespace Torrimex.Navsuite.ChannelManager
{
    public class ChannelManager
    {
        public static ChannelManager Instance { get; } = new ChannelManager();
        public string GetSnapshot(Regex filter)
        {
            throw new NotImplementedException();
        }
        public void Shutdown()
        {
            throw new NotImplementedException();
        }
    }
}
