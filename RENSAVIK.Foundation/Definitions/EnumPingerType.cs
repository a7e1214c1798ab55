namespace RENSAVIK.Foundation.Definitions
{
    public enum EnumPingerType
    {
        IcmpPinger,
        TcpPinger,
        UdpPinger,

        Icmp = IcmpPinger,
        Tcp = TcpPinger,
        Udp = UdpPinger
    }
}
