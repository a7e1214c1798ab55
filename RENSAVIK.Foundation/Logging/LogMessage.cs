using System;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Logging
{
    /// <summary>
    /// Сообщение лога
    /// </summary>
    public class LogMessage : ILogMessage
    {
        public LogMessage(string message)
        {
            Message = message;
            Time = DateTime.Now;
        }

        public string Message { get; private set; }

        public DateTime Time { get; private set; }

        public override string ToString()
        {
            return string.Format("{0:HH:mm:ss.fff} {1}", Time, Message);
        }
    }
}
