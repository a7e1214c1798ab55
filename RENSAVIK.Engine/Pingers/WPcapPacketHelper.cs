using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using PacketDotNet;
using SharpPcap;
using SharpPcap.LibPcap;
using RENSAVIK.Engine.WinPcapHelpers;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.Pingers
{
    /// <summary>
    /// Builds the TCP and UDP probes sent through WinPcap (libpcap) and reads captured packets.
    /// </summary>
    internal static class WPcapPacketHelper
    {
        /// <summary>
        /// MAC addresses of the gateways found by ARP.
        /// </summary>
        private static readonly ARPTable _arpTable = new ARPTable();

        private static readonly object _locker = new object();

        private static readonly Random _random = new Random();

        /// <summary>
        /// The last IP identification given; replies are matched on it.
        /// </summary>
        private static int _ipIdentification = new Random().Next(ushort.MaxValue);

        /// <summary>
        /// Gets a random port for a probe from the one generator: generators made in the same tick give the same numbers.
        /// </summary>
        public static ushort GetRandomPort()
        {
            lock (_locker)
            {
                return (ushort)_random.Next(Constants.UI.MinSourcePort, Constants.UI.MaxSourcePort);
            }
        }

        /// <summary>
        /// Constructs the Ethernet frame of a TCP (SYN or FIN) or UDP probe.
        /// </summary>
        /// <param name="ttl">The TTL to be set.</param>
        /// <param name="deviceMac">The MAC of the local device the probe is sent from.</param>
        /// <param name="destination">The destination address.</param>
        /// <param name="gatewayIP">The gateway address.</param>
        /// <param name="settings">The session settings (source address in <see cref="SessionSettings.Interface"/>).</param>
        /// <returns>The probe and its parts.</returns>
        public static SentPacketData ConstructPingPacket(int ttl, PhysicalAddress deviceMac, IPAddress destination, IPAddress gatewayIP, SessionSettings settings)
        {
            var payload = new byte[settings.PacketSize];
            Packet transportPacket;
            var ipPacket = new IPv4Packet(settings.Interface, destination)
            {
                TimeToLive = ttl,
                Id = (ushort)Interlocked.Increment(ref _ipIdentification)
            };

            lock (_locker)
            {
                _random.NextBytes(payload);
                if (settings.PingerType == EnumPingerType.TcpPinger)
                {
                    transportPacket = new TcpPacket(settings.SourcePort, settings.DestinationPort)
                    {
                        Synchronize = settings.TcpPingerType == TcpPingType.Syn,
                        Finished = settings.TcpPingerType == TcpPingType.Fin,
                        SequenceNumber = (uint)_random.Next(),
                        WindowSize = ushort.MaxValue,
                        PayloadData = payload
                    };
                }
                else
                {
                    transportPacket = new UdpPacket(settings.SourcePort, settings.DestinationPort) { PayloadData = payload };
                }
            }

            ipPacket.PayloadPacket = transportPacket;
            ipPacket.UpdateCalculatedValues();
            var tcpPacket = transportPacket as TcpPacket;
            if (tcpPacket != null)
            {
                tcpPacket.UpdateTcpChecksum();
            }
            else
            {
                ((UdpPacket)transportPacket).UpdateUdpChecksum();
            }
            ipPacket.UpdateIPChecksum();

            var ethernetPacket = new EthernetPacket(deviceMac, GetGatewayMac(deviceMac, gatewayIP, settings.Interface), EthernetType.IPv4)
            {
                PayloadPacket = ipPacket
            };

            return new SentPacketData(ipPacket.HeaderData, transportPacket.Bytes, ethernetPacket, ttl);
        }

        /// <summary>
        /// Gets the address of the host that sent the captured packet.
        /// </summary>
        public static IPAddress GetSenderIp(RawCapture capture)
        {
            var ipPacket = Packet.ParsePacket(capture.LinkLayerType, capture.Data).Extract<IPPacket>();
            return ipPacket != null ? ipPacket.SourceAddress : null;
        }

        /// <summary>
        /// Gets the gateway's MAC from the ARP table, asking the gateway by ARP on the device if it is not known.
        /// </summary>
        private static PhysicalAddress GetGatewayMac(PhysicalAddress deviceMac, IPAddress gatewayIP, IPAddress localIP)
        {
            lock (_locker)
            {
                var mac = _arpTable.GetMacByIP(gatewayIP);
                if (mac == null)
                {
                    // a device object of its own: ARP opens and closes it, the receiver's device keeps capturing
                    var device = LibPcapLiveDeviceList.New().First(d => deviceMac.Equals(d.MacAddress));
                    mac = new ARP(device).Resolve(gatewayIP, localIP, deviceMac);
                    if (mac == null)
                    {
                        throw new InvalidOperationException(string.Format("The MAC of the gateway {0} is not resolved.", gatewayIP));
                    }

                    _arpTable.RemoveItemByIP(gatewayIP);
                    _arpTable.AddItem(gatewayIP, mac, DateTime.Now, true);
                }

                return mac;
            }
        }
    }
}
