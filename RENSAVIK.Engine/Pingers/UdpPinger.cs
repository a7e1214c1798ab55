using System;
using System.Net.NetworkInformation;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.Pingers
{
    /// <summary>
    /// UDP Pinger.
    /// </summary>
    internal class UdpPinger : BasePinger, IPinger
    {
        /// <summary>
        /// Sends the ping.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="currentTtl">The current TTL.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>The <see cref="PingPacket"/>.</returns>
        public PingPacket DoPing(SessionSettings settings, int currentTtl, ILogger logger)
        {
            var ss = settings.Clone();

            if (settings.UseRandomDestinationPort)
            {
                var randomPort = WPcapPacketHelper.GetRandomPort();
                ss.DestinationPort = randomPort;
            }
            
            if (settings.UseRandomSourcePort)
            {
                var randomSrcPort = WPcapPacketHelper.GetRandomPort();
                ss.SourcePort = randomSrcPort;
            }
            
            if (settings.UseDefaultDestinationPort)
            {
                ushort defaultPort = Constants.UI.UdpDestinationPort;
                ss.DestinationPort = defaultPort;
            }

            var pingResult = ProcessPing(ss, currentTtl, logger);
            return pingResult;
        }

        public void Dispose()
        {
            //nothing to dispose
        }
    }
}
