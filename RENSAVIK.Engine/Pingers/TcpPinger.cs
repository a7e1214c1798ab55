using System;
using System.Net.NetworkInformation;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.Pingers
{
    /// <summary>
    /// The TCP pinger.
    /// </summary>
    internal class TcpPinger : BasePinger, IPinger
    {
        public void Dispose()
        {
            // nothing to dispose
        }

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
                probeSettings.DestinationPort = Constants.UI.TcpDestinationPort;
            }
            
            return ProcessPing(probeSettings, currentTtl, logger);
        }
    }
}
