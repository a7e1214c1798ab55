using System;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using SharpPcap;
using RENSAVIK.Engine.Receivers;
using RENSAVIK.Foundation.Definitions;
using Resources = RENSAVIK.Engine.Properties.Resources;

namespace RENSAVIK.Engine.Pingers
{
    /// <summary>
    /// Base class for Pinger implementations.
    /// Contains common methods and fields.
    /// </summary>
    internal class BasePinger
    {
        private ILogger _logger;

        /// <summary>
        /// Sends the ping.
        /// </summary>
        /// <param name="settings">The sesssion settings.</param>
        /// <param name="currentTtl">The TTL to be set.</param>
        /// <param name="logger">The logger</param>
        /// <returns>
        /// The ping response <see cref="PingPacket"/>.
        /// </returns>
        protected PingPacket ProcessPing(SessionSettings settings, int currentTtl, ILogger logger)
        {
            // ReSharper disable PossibleInvalidOperationException
            _logger = logger;

            PingPacket pingReply = null;
            switch (settings.PingerType)
            {
                case EnumPingerType.TcpPinger:
                case EnumPingerType.UdpPinger:
                    pingReply = DoTcpOrUdpPing(settings, currentTtl);
                    break;
                case EnumPingerType.IcmpPinger:
                    pingReply = DoIcmpPing(settings, currentTtl);
                    break;
            }

            return pingReply;
        }

        /// <summary>
        /// Performs ICMP ping.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="ttl">The TTL.</param>
        private PingPacket DoIcmpPing(SessionSettings settings, int ttl)
        {
            var data = new byte[settings.PacketSize];
            var rand = new Random();
            rand.NextBytes(data);

            var options = new PingOptions {Ttl = ttl};
            var sw = new Stopwatch();
            sw.Reset();

            _logger.AddMessage(Resources.IcmpPingerDoPingSentFormat, ttl);
            sw.Start();
            using var ping = new Ping();
            var pingReply = ping.Send(settings.TargetHost, settings.Timeout, data, options);
            sw.Stop();

            var status = ConvertPingReplyStatusToPingStatus(pingReply);
            var isDestinationReached = CheckIsDestinationReachedByIPStatus(pingReply);
            
            return new PingPacket(
              pingReply.Address,
              sw.ElapsedMilliseconds,
              DateTime.Now,
              status,
              isDestinationReached,
              null,
              null,
              null
            );
        }

        /// <summary>
        /// Performs TCP or UDP ping.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="currentTTL">The current TTL.</param>
        /// <exception cref="System.ArgumentException">Destination IP have not been resolved.</exception>
        private PingPacket DoTcpOrUdpPing(SessionSettings settings, int currentTTL)
        {
            // resolve host IP 
            var hostTraceTo = GetIpAddressFromString(settings.TargetHost);

            if (hostTraceTo == null)
            {
                throw new ArgumentException("Destination IP have not been resolved.");
            }

            IcmpReceiver receiver = null;
            PingPacket pingReply = null;
            try
            {
                receiver = ReceiverFactory.Instance.GetReceiver(hostTraceTo);
                if (receiver != null)
                {
                    var gatewayIP = receiver.Device.GatewayIP;
                    var deviceMac = receiver.Device.DeviceMac;
                    settings.Interface = receiver.Device.DeviceIP;

                    var data = WPcapPacketHelper.ConstructPingPacket(currentTTL, deviceMac, hostTraceTo, gatewayIP, settings);

                    _logger.AddMessage(Resources.TcpOrUdpPingerDoPingSentFormat, currentTTL, settings.SourcePort, settings.DestinationPort, settings.Interface);
                    pingReply = receiver.SendPacketAndWaitForResponse(data, settings.Timeout);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error during ping. {0}", ex.Message);
                pingReply = new PingPacket(null, 0, DateTime.Now, PingStatus.Error, false, null, null, null);
            }
            finally
            {
                if (receiver != null)
                {
                    ReceiverFactory.Instance.ReleaseReceiver(receiver);
                }
            }

            return pingReply;
        }

        /// <summary>
        /// Gets IP address from string.
        /// </summary>
        /// <param name="hostTraceTo">The host to trace to.</param>
        /// <returns>The ip address.</returns>
        private IPAddress GetIpAddressFromString(string hostTraceTo)
        {
            IPAddress hostIP;
            if (!IPAddress.TryParse(hostTraceTo, out hostIP))
            {
                hostIP = ResolveIpByName(hostTraceTo);
            }

            return hostIP;
        }

        /// <summary>
        /// Resolves IP by name.
        /// </summary>
        /// <param name="hostTraceTo">The host to trace to.</param>
        /// <returns>The <see cref="IPAddress"/>.</returns>
        private IPAddress ResolveIpByName(string hostTraceTo)
        {
            try
            {
                var hostInfo = Dns.GetHostEntry(hostTraceTo);
                if (hostInfo != null)
                {
                    return hostInfo.AddressList[0];
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error in DNS resolving. {0}", ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Determines whether destination is reached. Destination is reached if the pinger receives the destination port unreachable.
        /// </summary>
        private bool IsDestinationReached(IPAddress hostTraceTo, RawCapture icmp)
        {
            var result = false;
            if (icmp != null)
            {
                var senderIp = WPcapPacketHelper.GetSenderIp(icmp);
                result = senderIp.Equals(hostTraceTo);
            }

            return result;
        }

        private bool CheckIsDestinationReachedByIPStatus(PingReply pingReply)
        {
            var result = pingReply.Status == IPStatus.Success;

            if (!result)
            {
                switch (pingReply.Status)
                {
                    case IPStatus.Success:                        // IP Status = Success
                    case IPStatus.DestinationNetworkUnreachable:  // IP Status = DestinationNetworkUnreachable
                    case IPStatus.DestinationHostUnreachable:     // IP Status = DestinationHostUnreachable 
                    case IPStatus.DestinationProtocolUnreachable: // IP Status = DestinationProtocolUnreachable
                    case IPStatus.DestinationPortUnreachable:     // IP Status = DestinationPortUnreachable
                    case IPStatus.DestinationUnreachable:         // IP Status = DestinationUnreachable
                        result = true;
                        break;

                    default:
                        result = false; 
                        break;
                }
            }
            
            return result;
        }

        private PingStatus ConvertPingReplyStatusToPingStatus(PingReply pingReply)
        {
            var result = PingStatus.Error;

            if (pingReply == null)
            {
                result = PingStatus.Error;
            }
            else
            {
                switch (pingReply.Status)
                {
                    case IPStatus.Success:                        // IP Status = Success
                    case IPStatus.DestinationPortUnreachable:     // IP Status = DestinationPortUnreachable
                    case IPStatus.TtlExpired:                     // IP Status = TtlExpired
                        result = PingStatus.Received;
                        break;

                    case IPStatus.TimedOut:                       // IP Status = TimedOut
                        result = PingStatus.Timeout;
                        break;

                    case IPStatus.DestinationNetworkUnreachable:  // IP Status = DestinationNetworkUnreachable
                    case IPStatus.DestinationHostUnreachable:     // IP Status = DestinationHostUnreachable 
                    case IPStatus.DestinationProtocolUnreachable: // IP Status = DestinationProtocolUnreachable
                    case IPStatus.DestinationUnreachable:         // IP Status = DestinationUnreachable
                        result = PingStatus.DestinationUnreachable;
                        break;

                    default:
                        result = PingStatus.Error;
                        break;
                }
            }

            return result;
        }
    }
}
