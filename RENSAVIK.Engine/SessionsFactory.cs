using RENSAVIK.Engine.Pingers;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine
{
    /// <summary>
    /// Создает сессии трассировки
    /// </summary>
    public class SessionsFactory : ISessionsFactory
    {
        private readonly IPingerFactory _pingerFactory;

        public SessionsFactory()
            : this(new PingerFactory())
        {
        }

        public SessionsFactory(IPingerFactory pingerFactory)
        {
            _pingerFactory = pingerFactory;
        }

        public ITraceSession CreateSession()
        {
            return new TraceSession(_pingerFactory);
        }
    }
}
