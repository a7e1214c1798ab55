using System.Collections.ObjectModel;
using RENSAVIK.Foundation.Definitions;
#if NETFRAMEWORK
using RENSAVIK.Foundation.BaseObjects;
#endif

namespace RENSAVIK.Logging
{
    /// <summary>
    /// Логгер сессии; сообщения добавляются из разных потоков
    /// </summary>
    public class Logger : ILogger
    {
        private readonly object _locker = new object();

#if NETFRAMEWORK
        private readonly ObservableCollection<ILogMessage> _messages = new DispatcheredObservableCollection<ILogMessage>();
#else
        private readonly ObservableCollection<ILogMessage> _messages = new ObservableCollection<ILogMessage>();
#endif

        public ObservableCollection<ILogMessage> Messages
        {
            get { return _messages; }
        }

        public void Reset()
        {
            lock (_locker)
            {
                _messages.Clear();
            }
        }

        public void AddMessage(ILogMessage logMessage)
        {
            lock (_locker)
            {
                _messages.Add(logMessage);
            }
        }

        public void AddMessage(string message)
        {
            AddMessage(new LogMessage(message));
        }

        public void AddMessage(string format, params object[] args)
        {
            AddMessage(string.Format(format, args));
        }
    }
}
