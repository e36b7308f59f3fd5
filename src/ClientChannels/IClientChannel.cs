using System;

namespace Torrimex.Navsuite.ClientChannels
{
    /// <summary>
    /// One named channel, as read by a client.
    /// </summary>
    public interface IClientChannel
    {
        bool IsAvailable { get; }
        object CurrentValue { get; }
    }
}
