using System;
using PacketDotNet;

namespace RENSAVIK.Engine.Receivers
{
    /// <summary>
    /// Icmp packet received EventArgs
    /// </summary>
    public class IcmpPacketReceivedArgs : EventArgs
    {
        /// <summary>
        /// Gets the received packet. 
        /// </summary>
        public Packet ReceivedPacket { get; private set; }

        /// <summary>
        /// Gets the time received.
        /// </summary>
        public DateTime TimeReceived { get; private set; }

        /// <summary>
        /// Constructs a new instance of the <see cref="IcmpPacketReceivedArgs"/> class.
        /// </summary>
        /// <param name="packet">The received packet.</param>
        public IcmpPacketReceivedArgs(Packet packet)
        {
            ReceivedPacket = packet;
            TimeReceived = DateTime.Now;
        }
    }
}
