using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using RENSAVIK.Engine.WinPcapHelpers;

namespace RENSAVIK.Engine.Receivers
{
    /// <summary>
    /// Keeps one started receiver per local device and counts its users.
    /// </summary>
    public class ReceiverFactory
    {
        private static readonly ReceiverFactory _instance = new ReceiverFactory();

        private readonly Dictionary<PhysicalAddress, IcmpReceiver> _receivers = new Dictionary<PhysicalAddress, IcmpReceiver>();

        private readonly object _locker = new object();

        private ReceiverFactory()
        {
        }

        /// <summary>
        /// Gets the factory instance.
        /// </summary>
        public static ReceiverFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gets the started receiver of the local device that routes to the destination.
        /// </summary>
        /// <param name="destination">The destination address.</param>
        /// <returns>The receiver, or null if no local device routes to the destination.</returns>
        internal IcmpReceiver GetReceiver(IPAddress destination)
        {
            var mac = CaptureDeviceHelper.GetMacByDestination(destination);
            if (mac == null)
            {
                return null;
            }

            lock (_locker)
            {
                IcmpReceiver receiver;
                if (!_receivers.TryGetValue(mac, out receiver))
                {
                    receiver = new IcmpReceiver(mac);
                    _receivers.Add(mac, receiver);
                }

                receiver.Start();
                receiver.UsageCounter++;
                return receiver;
            }
        }

        /// <summary>
        /// Tells that a user no longer needs the receiver.
        /// </summary>
        internal void ReleaseReceiver(IcmpReceiver receiver)
        {
            lock (_locker)
            {
                receiver.UsageCounter--;
            }
        }

        /// <summary>
        /// Stops all receivers.
        /// </summary>
        public void StopAllReceivers()
        {
            lock (_locker)
            {
                foreach (var receiver in _receivers.Values)
                {
                    receiver.ReleaseReceiver();
                }

                _receivers.Clear();
            }
        }
    }
}
