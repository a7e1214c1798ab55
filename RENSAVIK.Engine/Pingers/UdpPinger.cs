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
                ss.DestinationPort = WPcapPacketHelper.GetRandomPort();
            }
            
            if (settings.UseRandomSourcePort)
            {
                ss.SourcePort = WPcapPacketHelper.GetRandomPort();
            }
            
            if (settings.UseDefaultDestinationPort)
            {
                ss.DestinationPort = Constants.UI.UdpDestinationPort;
            }

            return ProcessPing(ss, currentTtl, logger);
        }

        public void Dispose()
        {
            //nothing to dispose
        }
    }
}
