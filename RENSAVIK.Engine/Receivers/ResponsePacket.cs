/*
 * Wraps one captured IPv4 packet together with its ICMP, TCP or UDP layer and exposes header
 * fields that are parsed on first read and then cached. The constructor reads the protocol from
 * the IPv4 header, extracts the matching layer into _wpDataPacket and records in IsCorrectPacket
 * whether both layers were found. The ICMP accessors read the IPv4 header and first transport
 * bytes quoted in the ICMP payload, while the TCP accessors read the captured TCP header itself.
 * Each protocol-specific accessor throws NotSupportedException when the packet carries another
 * protocol. Each cached field uses null or a marker value to mean "not parsed yet".
 */
using System;
using System.Linq;
using PacketDotNet;
using System.Net;
using RENSAVIK.Engine.WinPcapHelpers;

namespace RENSAVIK.Engine.Receivers
{
    class ResponsePacket
    {
        /// <summary>
        /// The ICMP, TCP or UDP layer taken from the capture; stays null when no IPv4 layer was
        /// given, the protocol is another one, or Extract finds no layer of the requested type.
        /// </summary>
        private Packet _wpDataPacket;
        private IPv4Packet _wpIpPacket;
        

        /// <summary>
        /// IPv6NoNextHeader acts as the not-yet-read marker; PacketType replaces it with the IPv4
        /// protocol on first read, and the constructor triggers that read whenever an IPv4 layer is
        /// present.
        /// </summary>
        private ProtocolType _packetType = ProtocolType.IPv6NoNextHeader;
        public bool IsDestinationReached { get; set; }

        public bool IsIcmpPacket
        {
            // Reads the field directly rather than PacketType, so it stays false when the
            // constructor got no IPv4 layer and the field was never filled.
            get { return _packetType == ProtocolType.Icmp; }
        }

        /// <summary>
        /// True only when an IPv4 layer was given and an ICMP, TCP or UDP layer was extracted from
        /// it; the getters below cast _wpDataPacket and so depend on this being true.
        /// </summary>
        public bool IsCorrectPacket { get; private set; }

        /// <summary>
        /// Set from the UTC clock when this object is built, whereas ArrivalTime is whatever the
        /// caller passes in.
        /// </summary>
        public DateTime LocalTimeStamp { get; private set; }

        public ProtocolType PacketType
        {
            get
            {
                // First call copies the protocol from the IPv4 header; later calls return the
                // cached value.
                if (_packetType == ProtocolType.IPv6NoNextHeader)
                    _packetType = _wpIpPacket.Protocol;
                return _packetType;
            }
        }
        public DateTime ArrivalTime { get; private set; }

        public IPAddress SenderIp { get { return _wpIpPacket.SourceAddress; } }
        public IcmpV4TypeCode IcmpTypeCode {
            get {
                if (_packetType == ProtocolType.Icmp)
                {
                    // For an ICMP packet the constructor stored the result of
                    // Extract<IcmpV4Packet>, so this cast matches that type.
                    return ((IcmpV4Packet)_wpDataPacket).TypeCode;
                }
                else
                    throw new NotSupportedException();
                
            }
        }

        #region IcmpForward

        
        /// <summary>
        /// Cached values parsed from the ICMP payload, which these getters treat as a quoted IPv4
        /// header at byte 0 followed by the transport header at byte 20, i.e. a 20-byte header with
        /// no options.
        /// </summary>
        IPAddress _icmpIpSrc;
        IPAddress _icmpIpDst;
        ushort? _icmpIpIdentification;
        ProtocolType _icmpIpProto = ProtocolType.IPv6NoNextHeader;
        /// <summary>
        /// -1 marks "not parsed", since a real TTL byte is always 0 to 255.
        /// </summary>
        int _icmpIpTtl = -1;
        ushort? _icmpTcpSrcPort;
        ushort? _icmpTcpDstPort;
        uint? _icmpTcpSeqNumber;
        ushort? _icmpUdpSrcPort;
        ushort? _icmpUdpDstPort;
        ushort? _icmpUdpCheckSum;

        public IPAddress IcmpIpSrc
        {
            get
            {
                if (IsIcmpPacket)
                {
                    if (_icmpIpSrc == null)
                    {
                        // Bytes 12 to 15 of the quoted IPv4 header hold its source address; if
                        // fewer than 4 bytes are available the IPAddress constructor throws.
                        var addressBytes = _wpDataPacket.PayloadData
                            .Skip(12)
                            .Take(4)
                            .ToArray();
                        _icmpIpSrc = new IPAddress(addressBytes);
                    }
                }
                else
                    throw new NotSupportedException();
                return _icmpIpSrc;
            }
        }
        public IPAddress IcmpIpDst
        {
            get
            {
                if (IsIcmpPacket)
                {
                    if (_icmpIpDst == null)
                    {
                        // Bytes 16 to 19 of the quoted IPv4 header hold its destination address.
                        var addressBytes = _wpDataPacket.PayloadData
                            .Skip(16)
                            .Take(4)
                            .ToArray();
                        _icmpIpDst = new IPAddress(addressBytes);
                    }
                }
                else
                    throw new NotSupportedException();
                return _icmpIpDst;
            }
        }
        public ushort IcmpIpIdentification
        {
            get
            {
                if (IsIcmpPacket)
                {
                    if (!_icmpIpIdentification.HasValue)
                    {
                        // Identification is bytes 4 and 5 in network (big-endian) order; reversing
                        // them lets BitConverter read the value on a little-endian host, e.g. 0x1A
                        // 0x2B becomes 0x1A2B = 6699.
                        _icmpIpIdentification = BitConverter
                            .ToUInt16(_wpDataPacket.PayloadData
                                .Skip(4)
                                .Take(2)
                                .Reverse().ToArray(), 0);
                    }
                }
                else
                    throw new NotSupportedException();
                return _icmpIpIdentification.Value;
            }
        }

        public ProtocolType IcmpIpProto
        {
            get
            {
                if (IsIcmpPacket)
                {
                    // IPv6NoNextHeader again serves as the not-parsed marker.
                    if (_icmpIpProto == ProtocolType.IPv6NoNextHeader)
                    {
                        // Byte 9 of the quoted header is the protocol number; an empty payload
                        // makes the [0] index throw.
                        var protocolByte = _wpDataPacket.PayloadData
                            .Skip(9)
                            .Take(1)
                            .ToArray()[0];
                        _icmpIpProto = (ProtocolType)protocolByte;
                    }
                }
                else
                    throw new NotSupportedException();
                return _icmpIpProto;
            }
        }

        public int IcmpIpTtl
        {
            get
            {
                if (IsIcmpPacket)
                {
                    if (_icmpIpTtl == -1)
                    {
                        // Byte 8 of the quoted header is the TTL the packet had when the reporting
                        // node received it.
                        var ttlByte = _wpDataPacket.PayloadData
                            .Skip(8)
                            .Take(1)
                            .ToArray()[0];
                        _icmpIpTtl = ttlByte;
                    }
                }
                else
                    throw new NotSupportedException();
                return _icmpIpTtl;
            }
        }

        public ushort IcmpTcpSrcPort
        {
            get
            {
                if (IsIcmpPacket)
                {
                    if (!_icmpTcpSrcPort.HasValue)
                    {
                        // The quoted transport header starts at byte 20 and a TCP source port is
                        // its first two bytes, so 0x00 0x50 there yields 80.
                        _icmpTcpSrcPort = BitConverter
                            .ToUInt16(_wpDataPacket.PayloadData
                                .Skip(20)
                                .Take(2)
                                .Reverse().ToArray(), 0);
                    }
                }
                else
                    throw new NotSupportedException();

                return _icmpTcpSrcPort.Value;
            }
        }
        public ushort IcmpTcpDstPort
        {
            get
            {
                if (IsIcmpPacket)
                {
                    if (!_icmpTcpDstPort.HasValue)
                    {
                        // Destination port is the next two bytes, 22 and 23.
                        _icmpTcpDstPort = BitConverter
                            .ToUInt16(_wpDataPacket.PayloadData
                                .Skip(22)
                                .Take(2)
                                .Reverse().ToArray(), 0);
                    }
                }
                else
                    throw new NotSupportedException();
                return _icmpTcpDstPort.Value;
            }

        }

        public uint IcmpTcpSeqNumber
        {
            get
            {
                if (IsIcmpPacket)
                {
                    if (!_icmpTcpSeqNumber.HasValue)
                    {
                        // Sequence number is bytes 4 to 7 of the TCP header (24 to 27 here),
                        // reversed so ToUInt32 reads the big-endian value on a little-endian host.
                        _icmpTcpSeqNumber = BitConverter
                            .ToUInt32(_wpDataPacket.PayloadData
                                .Skip(24)
                                .Take(4)
                                .Reverse().ToArray(), 0);
                    }
                }
                else
                    throw new NotSupportedException();

                return _icmpTcpSeqNumber.Value;
            }
        }

        public ushort IcmpUdpSrcPort
        {
            get
            {
                if (IsIcmpPacket)
                {
                    if (!_icmpUdpSrcPort.HasValue)
                    {
                        // Same bytes as IcmpTcpSrcPort, because TCP and UDP both put the source
                        // and destination ports in their first four bytes; only the cache field
                        // differs.
                        _icmpUdpSrcPort = BitConverter
                            .ToUInt16(_wpDataPacket.PayloadData
                                .Skip(20)
                                .Take(2)
                                .Reverse().ToArray(), 0);
                    }
                }
                else
                    throw new NotSupportedException();

                return _icmpUdpSrcPort.Value;
            }
        }
        public ushort IcmpUdpDstPort
        {
            get
            {
                if (IsIcmpPacket)
                {
                    if (!_icmpUdpDstPort.HasValue)
                    {
                        _icmpUdpDstPort = BitConverter
                            .ToUInt16(_wpDataPacket.PayloadData
                                .Skip(22)
                                .Take(2)
                                .Reverse().ToArray(), 0);
                    }
                }
                else
                    throw new NotSupportedException();
                return _icmpUdpDstPort.Value;
            }
        }

        public ushort IcmpUdpCheckSum
        {
            get
            {
                if (IsIcmpPacket)
                {
                    if (!_icmpUdpCheckSum.HasValue)
                    {
                        // The UDP checksum is bytes 6 and 7 of the UDP header, after the length
                        // field, hence offset 26.
                        _icmpUdpCheckSum = BitConverter
                            .ToUInt16(_wpDataPacket.PayloadData
                                .Skip(26)
                                .Take(2)
                                .Reverse().ToArray(), 0);
                    }
                }
                else
                    throw new NotSupportedException();
                return _icmpUdpCheckSum.Value;
            }
        }
        #endregion

        #region TCP AnswerData

        /// <summary>
        /// Cached from the captured TCP layer itself, unlike the ICMP-quoted values above.
        /// </summary>
        ushort? _tcpSrcPort;
        ushort? _tcpDstPort;
        uint? _tcpSeqNumber;
        uint? _tcpAcknowlegementNumber;
        public ushort TcpSrcPort
        {
            get
            {
                // Uses PacketType rather than _packetType, so this check also performs the first
                // protocol read if it has not happened yet.
                if (PacketType == ProtocolType.Tcp)
                {
                    if (!_tcpSrcPort.HasValue)
                    {
                        _tcpSrcPort = ((TcpPacket)_wpDataPacket).SourcePort;
                    }
                }
                else
                    throw new NotSupportedException();
                return _tcpSrcPort.Value;
            }
        }
        public ushort TcpDstPort
        {
            get
            {
                if (PacketType == ProtocolType.Tcp)
                {
                    if (!_tcpDstPort.HasValue)
                    {
                        _tcpDstPort = ((TcpPacket)_wpDataPacket).DestinationPort;
                    }
                }
                else
                    throw new NotSupportedException();
                return _tcpDstPort.Value;
            }

        }

        public uint TcpSeqNumber
        {
            get
            {
                if (PacketType == ProtocolType.Tcp)
                {
                    if (!_tcpSeqNumber.HasValue)
                    {
                        _tcpSeqNumber = ((TcpPacket)_wpDataPacket).SequenceNumber;
                    }
                }
                else
                    throw new NotSupportedException();

                return _tcpSeqNumber.Value;
            }
        }
        public uint TcpAcknowlegementNumber
        {
            get
            {
                if (PacketType == ProtocolType.Tcp)
                {
                    if (!_tcpAcknowlegementNumber.HasValue)
                    {
                        _tcpAcknowlegementNumber = ((TcpPacket)_wpDataPacket).AcknowledgmentNumber;
                    }
                }
                else
                    throw new NotSupportedException();

                return _tcpAcknowlegementNumber.Value;
            }
        }

        /// <summary>
        /// The flag getters are not cached and read the TCP layer on every call.
        /// </summary>
        public bool TcpIsAck
        {
            get
            {
                if (PacketType == ProtocolType.Tcp)
                {
                    return ((TcpPacket)_wpDataPacket).Acknowledgment;
                }
                else
                    throw new NotSupportedException();
            }
        }

        public bool TcpIsSyn
        {
            get
            {
                if (PacketType == ProtocolType.Tcp)
                {
                    return ((TcpPacket)_wpDataPacket).Synchronize;
                }
                else
                    throw new NotSupportedException();
            }
        }
        public bool TcpIsFin
        {
            get
            {
                if (PacketType == ProtocolType.Tcp)
                {
                    return ((TcpPacket)_wpDataPacket).Finished;
                }
                else
                    throw new NotSupportedException();
            }
        }
        public bool TcpIsReset
        {
            get
            {
                if (PacketType == ProtocolType.Tcp)
                {
                    return ((TcpPacket)_wpDataPacket).Reset;
                }
                else
                    throw new NotSupportedException();
            }
        }
        #endregion
        /// <summary>
        /// Builds the wrapper from a captured packet, its IPv4 layer (which may be null) and the
        /// arrival time the caller assigns.
        /// </summary>
        public ResponsePacket(Packet packet, IPv4Packet ipv4Packet, DateTime arrival)
        {
            LocalTimeStamp = DateTime.UtcNow;
            ArrivalTime = arrival;
            // Starts true and is cleared by any of the failure branches below.
            IsCorrectPacket = true;
            _wpIpPacket = ipv4Packet;
            if (_wpIpPacket != null)
            {
                // Reading PacketType here fills _packetType from the IPv4 header, which
                // IsIcmpPacket depends on later.
                switch (PacketType)
                {
                    case ProtocolType.Icmp:
                        _wpDataPacket = packet.Extract<IcmpV4Packet>();
                        break;
                    case ProtocolType.Tcp:
                        _wpDataPacket = packet.Extract<TcpPacket>();
                        break;
                    case ProtocolType.Udp:
                        _wpDataPacket = packet.Extract<UdpPacket>();
                        break;
                    // Any other protocol leaves _wpDataPacket null.
                    default:
                        IsCorrectPacket = false;
                        break;
                }
            }
            else
                IsCorrectPacket = false;

            // Covers Extract finding no layer of the requested type even though the IPv4 header
            // named that protocol.
            if (_wpDataPacket == null)
            {
                IsCorrectPacket = false;
            }

        }

        
    }
}
