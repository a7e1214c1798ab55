/*
 * Names the three pinger kinds: ICMP, TCP and UDP.
 */
namespace RENSAVIK.Foundation.Definitions
{
    public enum EnumPingerType
    {
        IcmpPinger,
        TcpPinger,
        UdpPinger
    }
}
