using System.Net.NetworkInformation;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.Pingers
{
    /// <summary>
    /// ICMP pinger.
    /// </summary>
    internal class IcmpPinger : BasePinger, IPinger
    {
        /// <summary>
        /// The ping
        /// </summary>
        private readonly Ping _ping = new Ping();

        /// <summary>
        /// Sends sync ping.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="currentTtl">The current TTL.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>The ping packet.</returns>
        public PingPacket DoPing(SessionSettings settings, int currentTtl, ILogger logger)
        {
            return ProcessPing(settings, currentTtl, logger);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <remarks>
        /// Dispose the unmanaged resource (the ping).
        /// </remarks>
        public void Dispose()
        {
            _ping.Dispose();
        }
    }
}
