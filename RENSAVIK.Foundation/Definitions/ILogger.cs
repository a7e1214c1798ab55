using System.Collections.ObjectModel;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Логгер
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Сбросить все сообщения
        /// </summary>
        void Reset();

        /// <summary>
        /// Добавить сообщение в лог
        /// </summary>
        /// <param name="logMessage">Добавляемое сообщение</param>
        void AddMessage(ILogMessage logMessage);

        /// <summary>
        /// Добавить сообщение
        /// </summary>
        /// <param name="message">Добавляемое сообщение</param>
        void AddMessage(string message);

        /// <summary>
        /// Добавить сообщение
        /// </summary>
        /// <param name="args">Аргументы форматирования строки формата</param>
        /// <param name="format">Строка формата</param>
        void AddMessage(string format, params object[] args);

        /// <summary>
        /// Получить коллекцию сообщений для вывода в пользовательский интерфейс
        /// </summary>
        ObservableCollection<ILogMessage> Messages { get; }
    }
}
