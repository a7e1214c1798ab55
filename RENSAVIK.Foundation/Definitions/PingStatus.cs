namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Результат пинга
    /// </summary>
    public enum PingStatus
    {
        /// <summary>
        /// Ответ получен
        /// </summary>
        Received,

        /// <summary>
        /// Выполняется задание пинга
        /// </summary>
        InProgress,

        /// <summary>
        /// Достигнут таймаут ожидания
        /// </summary>
        Timeout,

        /// <summary>
        /// Возникла ошибка
        /// </summary>
        Error,

        /// <summary>
        /// Целевой узел недостижим
        /// </summary>
        DestinationUnreachable
    }
}
