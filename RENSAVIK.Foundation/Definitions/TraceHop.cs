using System.Net;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Один скачок трассировки
    /// </summary>
    public class TraceHop
    {
        public TraceHop(int number, IPAddress hostIP, long roundtripTime, PingStatus status, bool isFinal)
        {
            Number = number;
            HostIP = hostIP;
            RoundtripTime = roundtripTime;
            Status = status;
            IsFinal = isFinal;
        }

        /// <summary>
        /// Номер скачка (TTL)
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// Адрес ответившего узла, null если ответа нет
        /// </summary>
        public IPAddress HostIP { get; private set; }

        public long RoundtripTime { get; private set; }

        public PingStatus Status { get; private set; }

        /// <summary>
        /// Признак достижения точки назначения
        /// </summary>
        public bool IsFinal { get; private set; }
    }
}
