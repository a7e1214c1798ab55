using System.Collections.Generic;
using System.Net;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Интерфейс для работы с информацией с одного хопа
    /// </summary>
    public interface INodeInfo
    {
        /// <summary>
        /// Порядковый номер хопа
        /// </summary>
        int Hop { get; }

        /// <summary>
        /// IP-адрес хопа
        /// </summary>
        IPAddress HostIP { get; }

        /// <summary>
        /// DNS имя хопа
        /// </summary>
        string HostName { get; }

        /// <summary>
        /// Номер автономной системы для IP-адреса хопа
        /// </summary>
        uint? ASNumber { get; }

        /// <summary>
        /// Наименование владельца автономной систмы для IP-адреса хопа
        /// </summary>
        string ASName { get; }

        /// <summary>
        /// Количество попыток пакетов достичь хопа
        /// </summary>
        int? PacketsSent { get; }

        /// <summary>
        /// Количество пакетов достигших хопа
        /// </summary>
        int? PacketsReceived { get; }

        /// <summary>
        /// Средняя задержка отправки пакета до хопа за все трейсы
        /// </summary>
        double? AverageRtt { get; }

        /// <summary>
        /// Минимальная достигнутая задержка до хопа за все трейсы
        /// </summary>
        double? BestRtt { get; }

        /// <summary>
        /// Максимальная задержка до хопа за все трейсы
        /// </summary>
        double? WorstRtt { get; }

        /// <summary>
        /// Последняя задержка до хопа
        /// </summary>
        double? LastRtt { get; }

        /// <summary>
        /// Стандартное отклонение средней RTT
        /// </summary>
        double? StandardDeviationRtt { get; }

        /// <summary>
        /// Список узлов, к которым стремился достигнуть трейс в рамках одного хопа
        /// </summary>
        List<IHostInfo> Hosts { get; }

        /// <summary>
        /// Merges one trace's result for this hop into the node. The same hop number can answer
        /// from different addresses across traces, so results are kept per address in Hosts.
        /// Node-wide values such as PingStatusResult summarise all of them, as the doc comment on
        /// PingStatusResult requires.
        /// </summary>
        void AddHop(TraceHop hop);

        /// <summary>
        /// Статус пинга этого хопа, который служит для отображения в таблице статус выполнения пинга хопа в UI. 
        /// Отображение происходит для всего хопа одной иконкой, поэтому необходимо доопределить статус со всех трейсов для этого хопа.  
        /// </summary>
        PingStatus PingStatusResult { get; }
    }    
}
