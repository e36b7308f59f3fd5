using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Torrimex.Navsuite.SingletonManagement;

namespace Torrimex.Navsuite.ChannelManager
{
    /// <summary>
    /// The data channels of this node by name, each with its current value. "Nav.UTC" gives the
    /// UTC time of this node's clock.
    /// </summary>
    public class ChannelManager
    {
        #region Fields

        public const string NavUtcChannel = "Nav.UTC";

        private static readonly ChannelManager _instance;

        private readonly Dictionary<string, Func<object>> _channels = new Dictionary<string, Func<object>>(StringComparer.OrdinalIgnoreCase);

        #endregion

        static ChannelManager()
        {
            _instance = new ChannelManager();
            SingletonRegistry.SetInstantiationState(typeof(ChannelManager), InstantiationState.Instantiated);
        }

        private ChannelManager()
        {
            _channels[NavUtcChannel] = () => DateTime.UtcNow;
        }

        public static ChannelManager Instance
        {
            get { return _instance; }
        }

        #region Channels

        /// <summary>
        /// Sets the channel's value, adding the channel if it is new.
        /// </summary>
        public void SetValue(string channelName, object value)
        {
            lock (_channels)
            {
                _channels[channelName] = () => value;
            }
        }

        /// <summary>
        /// Gets the channel's current value; false when there is no such channel.
        /// </summary>
        public bool TryGetValue(string channelName, out object value)
        {
            Func<object> channel;
            lock (_channels)
            {
                if (!_channels.TryGetValue(channelName, out channel))
                {
                    value = null;
                    return false;
                }
            }
            value = channel();
            return true;
        }

        /// <summary>
        /// One "name=value" line for each channel whose name matches the filter, by name.
        /// </summary>
        public string GetSnapshot(Regex filter)
        {
            StringBuilder snapshot = new StringBuilder();
            KeyValuePair<string, Func<object>>[] channels;
            lock (_channels)
            {
                channels = _channels.Where(channel => filter.IsMatch(channel.Key)).OrderBy(channel => channel.Key).ToArray();
            }
            foreach (KeyValuePair<string, Func<object>> channel in channels)
            {
                snapshot.AppendLine(channel.Key + "=" + channel.Value());
            }
            return snapshot.ToString();
        }

        /// <summary>
        /// Drops every channel.
        /// </summary>
        public void Shutdown()
        {
            lock (_channels)
            {
                _channels.Clear();
            }
            SingletonRegistry.SetInstantiationState(typeof(ChannelManager), InstantiationState.Disposed);
        }

        #endregion
    }
}
