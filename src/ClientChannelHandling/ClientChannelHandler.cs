using Torrimex.Navsuite.ClientChannels;

namespace Torrimex.Navsuite.ClientChannelHandling
{
    /// <summary>
    /// Gives the application the master's data channels once initialised (when the master is
    /// available); ClientChannels is null before that.
    /// </summary>
    public class ClientChannelHandler
    {
        #region Channels

        /// <summary>
        /// The channels of the ChannelManager, looked up by name.
        /// </summary>
        private class Channels : IClientChannels
        {
            public IClientChannel this[string channelName]
            {
                get { return new Channel(channelName); }
            }
        }

        /// <summary>
        /// One channel: available while the ChannelManager has it.
        /// </summary>
        private class Channel : IClientChannel
        {
            private readonly string _name;

            public Channel(string name)
            {
                _name = name;
            }

            public bool IsAvailable
            {
                get
                {
                    object value;
                    return ChannelManager.ChannelManager.Instance.TryGetValue(_name, out value);
                }
            }

            public object CurrentValue
            {
                get
                {
                    object value;
                    ChannelManager.ChannelManager.Instance.TryGetValue(_name, out value);
                    return value;
                }
            }
        }

        #endregion

        private static readonly ClientChannelHandler _instance = new ClientChannelHandler();

        public static ClientChannelHandler Instance
        {
            get { return _instance; }
        }

        public IClientChannels ClientChannels { get; private set; }

        public bool Initialized
        {
            get { return ClientChannels != null; }
        }

        public void Initialize()
        {
            ClientChannels = new Channels();
        }

        public void ShutDown()
        {
            ClientChannels = null;
        }
    }
}
