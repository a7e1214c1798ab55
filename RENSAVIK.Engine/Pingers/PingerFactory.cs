using System.Collections.Generic;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.Pingers
{
    /// <summary>
    /// PingerFactory creates instances of ping processors.
    /// </summary>
    public class PingerFactory : IPingerFactory
    {
        /// <summary>
        /// The locker.
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// The pingers.
        /// </summary>
        private static IDictionary<EnumPingerType, IPinger> _pingers = new Dictionary<EnumPingerType, IPinger>();

        /// <summary>
        /// Gets pinger singleton instance.
        /// </summary>
        /// <param name="pingerType">Type of the pinger.</param>
        /// <returns>The pinger.</returns>
        public IPinger GetPingerInstance(EnumPingerType pingerType)
        {
            lock (_locker)
            {
                IPinger pinger = null;
                if (_pingers.TryGetValue(pingerType, out pinger))
                {
                    return pinger;
                }

                pinger = ConstructPinger(pingerType);
                _pingers.Add(pingerType, pinger);
                return pinger;
            }
        }

        /// <summary>
        /// Constructs the pinger of specified type.
        /// </summary>
        /// <param name="pingerType">Type of the pinger.</param>
        /// <returns>An instance of IPinger.</returns>
        private static IPinger ConstructPinger(EnumPingerType pingerType)
        {
            IPinger pinger = null;
            switch (pingerType)
            {
                case EnumPingerType.IcmpPinger:
                    pinger = new IcmpPinger();
                    break;
                case EnumPingerType.TcpPinger:
                    pinger = new TcpPinger();
                    break;
                case EnumPingerType.UdpPinger:
                    pinger = new UdpPinger();
                    break;
            }
            return pinger;
        }
    }
}
