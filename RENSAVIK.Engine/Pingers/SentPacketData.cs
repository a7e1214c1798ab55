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

            var ip = new IPAddress(IpHeader
                .Skip(16)
                .Take(4)
                .ToArray());

            return ip;
        }

        public IPAddress GetLocalIp()
        {
            var ip = new IPAddress(IpHeader
                .Skip(12)
                .Take(4)
                .ToArray());

            return ip;
        }

        public ushort GetIpIdentification()
        {
            var id = BitConverter
                .ToUInt16(IpHeader.Skip(4).Take(2)
                    .Reverse().ToArray(), 0);

            return id;
        }

        public ProtocolType GetIpIncapsulatedProtocolType()
        {
            var protocolType = IpHeader.Skip(9).Take(1).ToArray()[0];
            var type = (ProtocolType)protocolType;

            return type;
        }

        public UInt16 GetTcpSourcePort()
        {
            var port = BitConverter.ToUInt16(Data.Take(2).Reverse().ToArray(), 0);

            return port;
        }

        public UInt16 GetTcpDestinationPort()
        {
            var port = BitConverter.ToUInt16(Data.Skip(2).Take(2).Reverse().ToArray(), 0);
            return port;
        }

        public UInt32 GetTcpSequenceNumber()
        {
            var seqNumber = BitConverter.ToUInt32(Data.Skip(4).Take(4).Reverse().ToArray(), 0);
            return seqNumber;
        }

        public UInt32 GetTcpAcknowledgementNumber()
        {
            var ackNumber = BitConverter.ToUInt32(Data.Skip(8).Take(4).Reverse().ToArray(), 0);
            return ackNumber;
        }

        public UInt16 GetUdpSourcePort()
        {
            var port = BitConverter.ToUInt16(Data.Take(2).Reverse().ToArray(), 0);

            return port;
        }

        public UInt16 GetUdpDestinationPort()
        {
            var port = BitConverter.ToUInt16(Data.Skip(2).Take(2).Reverse().ToArray(), 0);

            return port;
        }

        public UInt32 GetUdpCheckSum()
        {
            var checkSum = BitConverter.ToUInt16(Data.Skip(6).Take(2).Reverse().ToArray(), 0);

            return checkSum;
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
