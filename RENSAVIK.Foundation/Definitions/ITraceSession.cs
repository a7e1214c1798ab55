namespace RENSAVIK.Foundation.Definitions
{
    using System.Collections.Generic;

    /// <summary>
    /// Runs trace jobs. Unlike ISessionModel, it receives its settings and logger only when Start
    /// is called.
    /// </summary>
    public interface ITraceSession
    {
        /// <summary>
        /// Получить текущий статус сессии
        /// </summary>
        SessionStatus Status { get; }

        /// <summary>
        /// Получить список всех заданий трассировки
        /// </summary>
        /// <returns>Список заданий трассировки</returns>
        List<ITracert> GetTraces();

        event System.EventHandler<ItemEventArgs<ITracert>> TraceAdded;

        /// <summary>
        /// Carries no status in its arguments, so read Status after it fires.
        /// </summary>
        event System.EventHandler SessionStatusChanged;

        /// <summary>
        /// Запустить трассировку
        /// </summary>
        /// <param name="sessionSettings">Настройки сессии</param>
        /// <param name="logger">Логгер</param>
        void Start(SessionSettings sessionSettings, ILogger logger);
        
        /// <summary>
        /// Остановить трассировку
        /// </summary>
        void Stop();
    }
}
