namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Постоянные и общие для ядра и UI элементы
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Постоянные для UI
        /// </summary>
        public static class UI
        {
            /// <summary>
            /// Минимальное число трейсов
            /// </summary>
            public const int MinPossibleTraceCount = 1;

            /// <summary>
            /// Максимальноe число трейсов
            /// </summary>
            public const int MaxPossibleTraceCount = 10;

            /// <summary>
            /// Минимальный возможный размер пакета
            /// </summary>
            public const int MinPacketSize = 0;

            /// <summary>
            /// Максимальный возможный размер пакета
            /// </summary>
            public const int MaxPacketSize = 1000;

            /// <summary>
            /// Минимальное значение таймаута
            /// </summary>
            public const int MinTimeout = 100;

            /// <summary>
            /// Максимальное значение таймаута
            /// </summary>
            public const int MaxTimeout = 100000;

            /// <summary>
            /// Тип по-умолчанию для TCP пинга
            /// </summary>
            public const TcpPingType DefaultTcpPingType = TcpPingType.Syn;

            /// <summary>
            /// Минимальное возможное значение TTL
            /// </summary>
            public const int MinTTL = 1;

            /// <summary>
            /// Максимально возможное максимальное значение TTL
            /// </summary>
            public const int MaxTTL = 100;

            /// <summary>
            /// Наименьший номер порта
            /// </summary>
            public const int MinPort = 0;

            /// <summary>
            /// Наибольший номер порта
            /// </summary>
            public const int MaxPort = 65535;

            /// <summary>
            /// Минимальное возможное количество пингов на узел
            /// </summary>
            public const int MinPingsPerTtl = 1;

            /// <summary>
            /// Максимально возможное количество пингов на узел
            /// </summary>
            public const int MaxPingsPerTtl = 10;

            /// <summary>
            /// Минимальное возможное количество заданий трассировки
            /// </summary>
            public const int MinTraceCount = 1;

            /// <summary>
            /// Максимально возможное количество заданий трассировки
            /// </summary>
            public const int MaxTraceCount = 10;

            /// <summary>
            /// Порт назначения для TCP
            /// </summary>
            public const int TcpDestinationPort = 80;

            /// <summary>
            /// Порт назначения для UDP
            /// </summary>
            public const int UdpDestinationPort = 33434;

            /// <summary>
            /// Наименьший номер порта отправителя
            /// </summary>
            public const int MinSourcePort = 32525;

            /// <summary>
            /// Наибольший номер порта отправителя
            /// </summary>
            public const int MaxSourcePort = 64000;

            public const double HighlightingOpacity = 0.6;

            public const double DefaultDoublePrecision = 0.01;

            public static readonly string EmptyIP = "*";

            public static readonly string ToolName = RENSAVIK.Foundation.Properties.Resources.ConstantsUIToolName;

            public const int WhoisPort = 43;

            public const int HttpPort = 80;

            public const int DefaultLatencyThresholdsMaximum = 1000;
        }
    }
}
