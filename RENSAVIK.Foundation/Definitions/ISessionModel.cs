using System.Collections.Generic;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// A session as the UI sees it: settings, log, per-hop aggregated nodes and start/stop control.
    /// </summary>
    public interface ISessionModel
    {
        SessionSettings Settings { get; }

        ILogger Logger { get; }

        /// <summary>
        /// Получить список информации хопов на основе данных трейсов
        /// </summary>
        /// <returns>Список информации хопов</returns>
        List<INodeInfo> Nodes { get; }

        /// <summary>
        /// Получить список всех заданий трассировки
        /// </summary>
        /// <returns>Список заданий трассировки</returns>
        List<ITracert> GetTraces();

        /// <summary>
        /// Текущий статус сессии
        /// </summary>
        SessionStatus Status { get; }

        event System.EventHandler<ItemEventArgs<ITracert>> TraceAdded;

        event System.EventHandler<ItemEventArgs<TraceHop>> HopAdded;

        /// <summary>
        /// The new SessionStatus is passed in the event arguments.
        /// </summary>
        event System.EventHandler<ItemEventArgs<SessionStatus>> StatusChanged;

        /// <summary>
        /// Запустить трассировку
        /// </summary>
        void Start();

        /// <summary>
        /// Остановить трассировку
        /// </summary>
        void Stop();
    }
}
