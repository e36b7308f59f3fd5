using System;

namespace Torrimex.Navsuite.ClientChannels
{
    public interface IClientChannels
    {
        /// <summary>
        /// Looks up a channel by its name.
        /// </summary>
        IClientChannel this[string channelName] { get; }
    }
}
