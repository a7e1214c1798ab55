using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using ProtocolType = PacketDotNet.ProtocolType;
using System.Threading;
using RENSAVIK.Engine.Pingers;
using RENSAVIK.Engine.WinPcapHelpers;
using RENSAVIK.Foundation.Definitions;
using PacketDotNet;
using SharpPcap;
using System.Net.NetworkInformation;

namespace RENSAVIK.Engine.Receivers
{
    class IcmpReceiver
    {
        private class ResponsePair
        {
            public SentPacketData PacketData { get; set; }
            public ResponsePacket Response { get; set; }
        }

        #region Private variables

        #region Private constants

        /// <summary>
        /// 0 means that we hope WinPcap will process packets and return 
        /// them immediately
        /// If Winpcap is not configured properly, we have to increase this constant
        /// </summary>
        private const int WinPcapGetNextPacketWaitTimeout = 0;
        private const int WaitStepTimeout = 10;


        #endregion
        #region Winpcap objects

        private readonly NetworkDevice _networkDevice;
        private int _usageCounter;

        #endregion


        #region Proc private fields

        private readonly List<ResponsePair> _responsePairs = new List<ResponsePair>();

        #endregion
        #region Sync objects

        private readonly object _locker = new object();

        #endregion

        #endregion

        #region Public methods

        public IcmpReceiver(PhysicalAddress mac)
        {
            _networkDevice = new NetworkDevice(
                mac,
                HandleNewPacketArrival,
                HandleCaptureStopped);
        }

        public int UsageCounter
        {
            get { return _usageCounter; }            
            set { _usageCounter = value; }
        }

        public NetworkDevice Device
        {
            get { return _networkDevice; }
        }

        public PingPacket SendPacketAndWaitForResponse(
            SentPacketData packet,
            Int32 timeout)
        {
            var responsePair = new ResponsePair
            {
                PacketData = packet,
                Response = null
            };
            
            try
            {
                RegisterResponsePair(responsePair);
                
                _networkDevice.SendPacket(packet.NetworkPacket);
                
                var startTime = DateTime.UtcNow;
                Thread.Sleep(WinPcapGetNextPacketWaitTimeout);
                var endTime = DateTime.UtcNow.AddMilliseconds(timeout);
                while (DateTime.UtcNow < endTime && responsePair.Response == null)
                {
                    Thread.Sleep(WaitStepTimeout);
                }

                return AnalyzeResponse(responsePair, startTime);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                UnregisterResponsePair(responsePair);
            }
        }

        public void Start()
        {
            lock (_locker)
            {
                _networkDevice.StartCapture();
            }
        }
        
        public void Stop()
        {
            lock (_locker)
            {
                _networkDevice.Stop();
            }
        }

        public void ReleaseReceiver()
        {
            lock (_locker)
            {
                Stop();
            }
        }

        #endregion

        #region Private methods

        private void HandleNewPacketArrival(object sender, PacketCapture e)
        {
            try
            {
                var packet = Packet.ParsePacket(e.Device.LinkType, e.Data.ToArray());
                var ipPacket = packet.Extract<IPPacket>();

                if (ipPacket is IPv4Packet)
                {
                    var responsePacket = new ResponsePacket(packet, ipPacket as IPv4Packet, e.Header.Timeval.Date);
                    if (responsePacket.IsCorrectPacket)
                    {
                        ResponsePair[] responsePairs;
                        lock(_locker)
                        {
                            responsePairs = new ResponsePair[_responsePairs.Count];
                            _responsePairs.CopyTo(responsePairs);
                        }

                        for (int i = 0; i < responsePairs.Length; i++)
                        {
                            bool isMyPacket = CheckIsPacketMy(responsePairs[i].PacketData, responsePacket);
                            if (isMyPacket)
                            {
                                responsePacket.IsDestinationReached = CheckIsDestinationReached(true, responsePacket);
                                responsePairs[i].Response = responsePacket;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.TraceWarning("Wrong packet received. {0}", exc.Message);
            }
        }

        private PingStatus ConvertIcmpCodeToPingStatus(IcmpV4TypeCode typeCode)
        {
            const int destinationUnreachableType = 3;
            const int lastDestinationUnreachableCode = 15;

            switch (typeCode)
            {                
                case IcmpV4TypeCode.UnreachablePort:
                case IcmpV4TypeCode.TimeExceeded:
                    return PingStatus.Received;
                default:
                    var icmpType = (ushort)typeCode >> 8;
                    var icmpCode = (ushort)typeCode & 0xFF;
                    return icmpType == destinationUnreachableType && icmpCode <= lastDestinationUnreachableCode
                        ? PingStatus.DestinationUnreachable
                        : PingStatus.Error;
            }            
        }
        
        private void HandleCaptureStopped(object sender, CaptureStoppedEventStatus status)
        {
        }

        private PingPacket AnalyzeResponse(
            ResponsePair rp, 
            DateTime startTime)
        {
            var status = PingStatus.Error;
            IPAddress ip = null;
            var time = 0;
            var isDestinationReached = false;
            
            if (rp.Response != null)
            {
                ip = rp.Response.SenderIp;
                
                if (rp.Response.IsIcmpPacket)
                {
                    status = ConvertIcmpCodeToPingStatus(rp.Response.IcmpTypeCode);
                }
                else
                {
                    status = PingStatus.Received;
                }

                isDestinationReached = rp.Response.IsDestinationReached;
                var calculatedTime = (int)(rp.Response.LocalTimeStamp - startTime).TotalMilliseconds;
                time = calculatedTime < 0 ? 0 : calculatedTime;
            }
            else
            {
                status = PingStatus.Timeout;
            }

            return new PingPacket(
                ip,
                time,
                DateTime.Now,
                status,
                isDestinationReached,
                _networkDevice.DeviceIP,
                _networkDevice.DeviceMac,
                _networkDevice.GatewayIP
                );
        }

        #region ResponsePair list accessors

        private void RegisterResponsePair(ResponsePair responsePair)
        {
            lock (_locker)
            {
                _responsePairs.Add(responsePair);
            }
        }

        private void UnregisterResponsePair(ResponsePair responsePair)
        {
            lock (_locker)
            {
                _responsePairs.Remove(responsePair);
            }
        }

        #endregion

        private Boolean CheckIsDestinationReached(bool isMyPacket, ResponsePacket responsePacket)
        {
            var isDestinationReached = false;
            if (responsePacket.IsIcmpPacket)
            {
                isDestinationReached = responsePacket.IcmpTypeCode == IcmpV4TypeCode.UnreachablePort;
            }
            else
            {
                isDestinationReached = isMyPacket;
            }
            return isDestinationReached;
        }

        private string ConstructDeviceFilter(SentPacketData sentPacket)
        {
            var protocolType = sentPacket.GetIpIncapsulatedProtocolType();

            var filter = "icmp";

            switch (protocolType)
            {
                case ProtocolType.Tcp:
                    uint destTcpPort = sentPacket.GetTcpDestinationPort();
                    uint sourceTcpPort = sentPacket.GetTcpSourcePort();
                    var destIpAddress = sentPacket.GetDestinationIp();

                    filter = String.Format("icmp || ( tcp dst port {1} and tcp src port {0} )", destTcpPort, sourceTcpPort);
                    break;
                case ProtocolType.Udp:

                    uint sourceUdpPort = sentPacket.GetUdpSourcePort();
                    uint destUdpPort = sentPacket.GetUdpDestinationPort();

                    filter = String.Format("icmp || ( udp dst port {1} and udp src port {0} )", destUdpPort, sourceUdpPort);
                    break;
                default:
                    break;
            }

            return filter;
        }

        private int CalculateRoundTripTime(RawCapture reply, DateTime startTime)
        {
            var time = -1;
                if (reply != null)
                {
                    int now = reply.Timeval.Date.Second * 1000 + reply.Timeval.Date.Millisecond;
                    int start = startTime.Second * 1000 + startTime.Millisecond;
                    time = now - start;

                    if (time < 0)
                    {
                        time = 0;
                    }
                }

            return time;
        }

        private bool CheckIsPacketMy (
            SentPacketData sentPacket,
            ResponsePacket responsePacket)
        {
            var isMyPacket = false;
            switch (responsePacket.PacketType)
            {
                case ProtocolType.Icmp:
                    isMyPacket = CheckIcmpPacketIsMy(sentPacket, responsePacket);
                    break;
                case ProtocolType.Tcp:
                    isMyPacket = CheckTcpPacketIsMy(sentPacket, responsePacket);
                    break;
                default:
                    isMyPacket = false;
                    break;
            }

            return isMyPacket;
        }

        private bool CheckTcpPacketIsMy(SentPacketData sentPacket, ResponsePacket responsePacket)
        {
            var isMyPacket = false;

            var sentIpDestinationAddress = sentPacket.GetDestinationIp();
            var responseSenderAddress = responsePacket.SenderIp;

            isMyPacket = Equals(sentIpDestinationAddress, responseSenderAddress);

            if (isMyPacket)
            {
                var sentDstPort = sentPacket.GetTcpDestinationPort();
                var responseSrcPort = responsePacket.TcpSrcPort;

                isMyPacket = sentDstPort == responseSrcPort;

                if (isMyPacket)
                {
                    var sentSrcPort = sentPacket.GetTcpSourcePort();
                    var responseDstPort = responsePacket.TcpDstPort;
                    isMyPacket = sentSrcPort == responseDstPort;

                    if (isMyPacket)
                    {
                        uint sentSeqNumber = sentPacket.GetTcpSequenceNumber();

                        uint responseAckNumber = responsePacket.TcpAcknowlegementNumber;
                        uint expectedSeqNumber = responseAckNumber - 1;
                        isMyPacket = sentSeqNumber == expectedSeqNumber;
                        if (!isMyPacket)
                        {
                            expectedSeqNumber = expectedSeqNumber - (uint)(sentPacket.Data.Length - 20);
                            isMyPacket = sentSeqNumber == expectedSeqNumber;
                        }
                    }
                }
            }
            return isMyPacket;
        }
        
        private bool CheckIcmpPacketIsMy (
            SentPacketData sentPacket,
            ResponsePacket responsePacket)
        {
            var isMyPacket = false;

            //check IP header first...
            isMyPacket = ExamineIcmpIpPart(sentPacket, responsePacket);

            if (isMyPacket)
            {
                var sentPacketType = sentPacket.GetIpIncapsulatedProtocolType();

                isMyPacket = sentPacketType == responsePacket.IcmpIpProto;
 
                if (isMyPacket)
                {
                    switch (sentPacketType)
                    {
                        case ProtocolType.Tcp:
                            isMyPacket = ExamineIcmpTcpPart(sentPacket, responsePacket);
                            break;
                        case ProtocolType.Udp:
                            isMyPacket = ExamineIcmpUdpPart(sentPacket, responsePacket);
                            break;
                        default:
                            isMyPacket = false;
                            break;
                    }
                }
            }
            return isMyPacket;
        }

        private bool ExamineIcmpIpPart(
            SentPacketData sentPacket,
            ResponsePacket icmpPacket)
        {
            var isMyPacket = true;
            
            if (isMyPacket)
            {
                var sentIpDestinationAddress = sentPacket.GetDestinationIp();
                isMyPacket = Equals(sentIpDestinationAddress, icmpPacket.IcmpIpDst);
                if (isMyPacket)
                {
                    var sentIpId = sentPacket.GetIpIdentification();
                    var responseIpId = icmpPacket.IcmpIpIdentification;

                    isMyPacket = sentIpId == responseIpId;
                }
            }
            
            return isMyPacket;
        }

        private bool ExamineIcmpTcpPart(
            SentPacketData sentPacket,
            ResponsePacket icmpPacket)
        {
            uint sentSeqNumber = sentPacket.GetTcpSequenceNumber();
            uint responseSeqNumber = icmpPacket.IcmpTcpSeqNumber;

            bool isMyPacket = sentSeqNumber == responseSeqNumber;

            if (isMyPacket)
            {
                var sentTcpDstPort = sentPacket.GetTcpDestinationPort();
                var responseTcpDstPort = icmpPacket.IcmpTcpDstPort;

                isMyPacket = sentTcpDstPort == responseTcpDstPort;

                if (isMyPacket)
                {
                    var sentTcpSrcPort = sentPacket.GetTcpSourcePort();
                    var responseTcpSrcPort = icmpPacket.IcmpTcpSrcPort;

                    isMyPacket = sentTcpSrcPort == responseTcpSrcPort;
                }
            }

            return isMyPacket;
        }

        private bool ExamineIcmpUdpPart(
            SentPacketData sentPacket,
            ResponsePacket icmpPacket)
        {
            var sentUdpDstPort = sentPacket.GetUdpDestinationPort();
            ushort responseUdpDstPort = icmpPacket.IcmpUdpDstPort;

            bool isMyPacket = sentUdpDstPort == responseUdpDstPort;

            if (isMyPacket)
            {
                var sentUdpSrcPort = sentPacket.GetUdpSourcePort();
                ushort responseUdpSrcPort = icmpPacket.IcmpUdpSrcPort;

                isMyPacket = sentUdpSrcPort == responseUdpSrcPort;

                if (isMyPacket)
                {
                    var sentUdpChecksum = sentPacket.GetUdpCheckSum();
                    uint responseUdpChecksum = icmpPacket.IcmpUdpCheckSum;

                    isMyPacket = sentUdpChecksum == responseUdpChecksum;
                }
            }

            return isMyPacket;
        }

        #endregion
    }
}
