using System;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Сообщение лога
    /// </summary>
    public interface ILogMessage
    {
        /// <summary>
        /// Тело сообщения
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Время сообщения
        /// </summary>
        DateTime Time { get; }
    }
}
