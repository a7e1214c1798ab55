using System;
using System.Net;
using System.Net.NetworkInformation;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.Pingers
{
    /// <summary>
    /// The response to one ping.
    /// </summary>
    public class PingPacket
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="PingPacket"/> class.
        /// </summary>
        /// <param name="address">The address of the host that answered (null if none).</param>
        /// <param name="roundTripTime">The round trip time, ms.</param>
        /// <param name="timestamp">The time of the response.</param>
        /// <param name="status">The ping status.</param>
        /// <param name="isDestinationReached">Whether the destination answered.</param>
        /// <param name="localIP">The local address the ping was sent from.</param>
        /// <param name="localMac">The local MAC address the ping was sent from.</param>
        /// <param name="gatewayIP">The gateway address.</param>
        public PingPacket(IPAddress address, long roundTripTime, DateTime timestamp, PingStatus status, bool isDestinationReached, IPAddress localIP, PhysicalAddress localMac, IPAddress gatewayIP)
        {
            Address = address;
            RoundTripTime = roundTripTime;
            Timestamp = timestamp;
            Status = status;
            IsDestinationReached = isDestinationReached;
            LocalIP = localIP;
            LocalMac = localMac;
            GatewayIP = gatewayIP;
        }

        public IPAddress Address { get; private set; }

        public long RoundTripTime { get; private set; }

        public DateTime Timestamp { get; private set; }

        public PingStatus Status { get; private set; }

        public bool IsDestinationReached { get; private set; }

        public IPAddress LocalIP { get; private set; }

        public PhysicalAddress LocalMac { get; private set; }

        public IPAddress GatewayIP { get; private set; }
    }
}
