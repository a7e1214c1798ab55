using System;
using System.Collections.Generic;
using RENSAVIK.Engine.Pingers;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine
{
    /// <summary>
    /// Задание трассировки: пинги с TTL от 1 до MaxTtl, пока не ответит точка назначения
    /// </summary>
    public class Tracert : ITracert
    {
        private readonly IPingerFactory _pingerFactory;

        private readonly ILogger _logger;

        private readonly List<TraceHop> _hopsList = new List<TraceHop>();

        private volatile bool _isCanceled;

        public Tracert(IPingerFactory pingerFactory, ILogger logger)
        {
            _pingerFactory = pingerFactory;
            _logger = logger;
        }

        public List<TraceHop> HopsList
        {
            get { return _hopsList; }
        }

        public bool DoesTargetPointReached { get; private set; }

        public bool IsCanceled
        {
            get { return _isCanceled; }
        }

        public bool IsCompleted { get; private set; }

        public event EventHandler<ItemEventArgs<TraceHop>> HopAdded;

        public bool DoTrace(SessionSettings settings)
        {
            var pinger = _pingerFactory.GetPingerInstance(settings.PingerType);
            var isDestinationUnreachable = false;

            for (var ttl = 1; ttl <= settings.MaxTtl && !DoesTargetPointReached && !isDestinationUnreachable && !IsCanceled; ttl++)
            {
                for (var i = 0; i < settings.PingsPerTtl && !IsCanceled; i++)
                {
                    var hop = CreateHop(ttl, pinger.DoPing(settings, ttl, _logger));
                    if (hop.IsFinal)
                    {
                        DoesTargetPointReached = true;
                    }
                    // Маршрутизатор ответил "узел недоступен": дальше трассировать некуда.
                    if (hop.Status == PingStatus.DestinationUnreachable)
                    {
                        isDestinationUnreachable = true;
                    }

                    lock (_hopsList)
                    {
                        _hopsList.Add(hop);
                    }

                    var hopAdded = HopAdded;
                    if (hopAdded != null)
                        hopAdded(this, new ItemEventArgs<TraceHop>(hop));
                }
            }

            IsCompleted = !IsCanceled;
            return DoesTargetPointReached;
        }

        public void Cancel()
        {
            _isCanceled = true;
        }

        // Нет ответа (null или таймаут): скачок без адреса со статусом таймаута.
        private static TraceHop CreateHop(int ttl, PingPacket packet)
        {
            if (packet == null || packet.Status == PingStatus.Timeout)
                return new TraceHop(ttl, null, 0, PingStatus.Timeout, false);

            return new TraceHop(ttl, packet.Address, packet.RoundTripTime, packet.Status, packet.IsDestinationReached);
        }
    }
}
