using System;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.Pingers
{
    /// <summary>
    /// IPinger interface.
    /// </summary>
    public interface IPinger : IDisposable
    {
        /// <summary>
        /// Sends the echo message synchronously.
        /// </summary>
        /// <returns>The response <see cref="PingPacket"/>.</returns>
        PingPacket DoPing(SessionSettings settings, int currentTtl, ILogger logger);
    }

    /// <summary>
    /// IPingerFactory interface.
    /// </summary>
    public interface IPingerFactory
    {
        /// <summary>
        /// Gets pinger singleton instance.
        /// </summary>
        IPinger GetPingerInstance(EnumPingerType pingerType);
    }
}
