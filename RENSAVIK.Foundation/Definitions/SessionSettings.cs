using System;
using System.Net;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Настройки сессии трассировки
    /// </summary>
    public class SessionSettings
    {
        public SessionSettings()
        {
            Timeout = 1000;
            PacketSize = 32;
            MaxTtl = 30;
            TraceCount = 1;
            PingsPerTtl = 3;
            Type = SessionType.Single;
            TraceTime = TimeSpan.FromMinutes(1);
            PingerType = EnumPingerType.IcmpPinger;
            TcpPingerType = Constants.UI.DefaultTcpPingType;
            SourcePort = Constants.UI.MinSourcePort;
            DestinationPort = Constants.UI.TcpDestinationPort;
            UseRandomSourcePort = true;
            UseDefaultDestinationPort = true;
        }

        public string Title { get; set; }

        public string TargetHost { get; set; }

        public int Timeout { get; set; }

        public int PacketSize { get; set; }

        public int MaxTtl { get; set; }

        public int TraceCount { get; set; }

        public int PingsPerTtl { get; set; }

        public SessionType Type { get; set; }

        public TimeSpan TraceTime { get; set; }

        public EnumPingerType PingerType { get; set; }

        public TcpPingType TcpPingerType { get; set; }

        public ushort SourcePort { get; set; }

        public ushort DestinationPort { get; set; }

        /// <summary>
        /// Адрес локального интерфейса, с которого уходят пакеты
        /// </summary>
        public IPAddress Interface { get; set; }

        public bool UseRandomSourcePort { get; set; }

        public bool UseRandomDestinationPort { get; set; }

        public bool UseDefaultDestinationPort { get; set; }

        public SessionSettings Clone()
        {
            return (SessionSettings)MemberwiseClone();
        }
    }
}
