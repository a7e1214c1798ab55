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
            var probeSettings = settings.Clone();

            if (settings.UseRandomDestinationPort)
            {
                probeSettings.DestinationPort = WPcapPacketHelper.GetRandomPort();
            }
            
            if (settings.UseRandomSourcePort)
            {
                probeSettings.SourcePort = WPcapPacketHelper.GetRandomPort();
            }
            
            if (settings.UseDefaultDestinationPort)
            {
                probeSettings.DestinationPort = Constants.UI.UdpDestinationPort;
            }

            return ProcessPing(probeSettings, currentTtl, logger);
        }

        public void Dispose()
        {
            //nothing to dispose
        }
    }
}
