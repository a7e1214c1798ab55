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
                ss.DestinationPort = Constants.UI.TcpDestinationPort;
            }
            
            return ProcessPing(ss, currentTtl, logger);
        }
    }
}
