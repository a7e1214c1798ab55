namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Текущие статусы сессии трассировки
    /// </summary>
    public enum SessionStatus
    {
        /// <summary>
        /// Сессия работает
        /// </summary>
        Run,

        /// <summary>
        /// Сессия остановлена
        /// </summary>
        Stop
    }
}
