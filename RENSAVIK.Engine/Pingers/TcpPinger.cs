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
                ushort defaultPort = Constants.UI.TcpDestinationPort;
                ss.DestinationPort = defaultPort;
            }
            
            var pingResult = ProcessPing(ss, currentTtl, logger);
            return pingResult;
        }
    }
}
