namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Возможные типы сессий
    /// </summary>
    public enum SessionType
    {
        /// <summary>
        /// Однократное прохождение всех заданий
        /// </summary>
        Single, 

        /// <summary>
        /// Выполнение заданий в течении заданного интервала времени
        /// </summary>
        Timed,

        /// <summary>
        /// Непрерывное (бесконечное) выполнение заданий сессии
        /// </summary>
        Continuous
    }
}
