using System;
using System.Linq;
using System.Net;
using PacketDotNet;

namespace RENSAVIK.Engine.Pingers
{
    public struct SentPacketData
    {
        public byte[] IpHeader;
        /// <summary>
        /// Part of sended packet directly following IP header 
        /// </summary>
        public byte[] Data;
        public Packet NetworkPacket;
        public int Ttl;

        public SentPacketData(byte[] ipHeader, byte[] data, Packet packet, int ttl)
        {
            IpHeader = ipHeader;
            Data = data;
            NetworkPacket = packet;
            Ttl = ttl;
        }

        public IPAddress GetDestinationIp ()
        {

            return new IPAddress(IpHeader
                .Skip(16)
                .Take(4)
                .ToArray());
        }

        public IPAddress GetLocalIp()
        {
            return new IPAddress(IpHeader
                .Skip(12)
                .Take(4)
                .ToArray());
        }

        public ushort GetIpIdentification()
        {
            return BitConverter
                .ToUInt16(IpHeader.Skip(4).Take(2)
                    .Reverse().ToArray(), 0);
        }

        public ProtocolType GetIpIncapsulatedProtocolType()
        {
            var protocolType = IpHeader.Skip(9).Take(1).ToArray()[0];

            return (ProtocolType)protocolType;
        }

        public UInt16 GetTcpSourcePort()
        {
            return BitConverter.ToUInt16(Data.Take(2).Reverse().ToArray(), 0);
        }

        public UInt16 GetTcpDestinationPort()
        {
            return BitConverter.ToUInt16(Data.Skip(2).Take(2).Reverse().ToArray(), 0);
        }

        public UInt32 GetTcpSequenceNumber()
        {
            return BitConverter.ToUInt32(Data.Skip(4).Take(4).Reverse().ToArray(), 0);
        }

        public UInt32 GetTcpAcknowledgementNumber()
        {
            return BitConverter.ToUInt32(Data.Skip(8).Take(4).Reverse().ToArray(), 0);
        }

        public UInt16 GetUdpSourcePort()
        {
            return BitConverter.ToUInt16(Data.Take(2).Reverse().ToArray(), 0);
        }

        public UInt16 GetUdpDestinationPort()
        {
            return BitConverter.ToUInt16(Data.Skip(2).Take(2).Reverse().ToArray(), 0);
        }

        public UInt32 GetUdpCheckSum()
        {
            return BitConverter.ToUInt16(Data.Skip(6).Take(2).Reverse().ToArray(), 0);
        }
    }

//	0           4           8              12          16
//  +------------+------------+--------------+-----------+
//  |    Vers    |    IHL     |     Tos      |   Total   |
//  +------------+------------+--------------+-----------+
//  |          Identification   |  Flgs/Fr.Of  |    Ttl    |
//  +-----------+-------------+--------------+-----------+
//  |   Prtocol |              Header checksum            |
//  +-----------+-----------------------------+-----------+
//  |                    Source adress                    |
//  +-------------------------+-------------+-------------+
//  |                    Destination adress               |
//  +-------------------------+-------------+-------------+
}
