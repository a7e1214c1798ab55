/*
 * Wraps a trace session created by a factory and turns its hop reports into per-hop NodeInfo
 * objects. When the session reports a new trace, the model subscribes to that trace's hops. Each
 * hop goes to the node with the same hop number, which is created the first time that number
 * appears, and is then re-raised as HopAdded. Start clears the nodes before starting the session,
 * and Start, Stop and the status notification share one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.Logging;
using RENSAVIK.Engine;

namespace RENSAVIK.Model
{
    public class SessionModel : ISessionModel
    {
        // Объект, представляющий вызов трассировки маршрута.
        private readonly ITraceSession _session;

        // Источник объекта для разрешения DNS запросов.
        private readonly IDNSResolver _dnsResolver;

        // Источник объекта для разрешения Autonomous System сведения.
        private readonly IASResolver _asResolver;

        private readonly Object _locker = new Object();

        // Объект, предоставляющий функции журналирования.
        private readonly ILogger _logger;
        
        /// <summary>
        /// This constructor leaves the session and the DNS resolver unset; only the three-argument
        /// constructor, which chains here, creates a session and subscribes to it.
        /// </summary>
        public SessionModel(IASResolver asResolver)
        {
            Nodes = new List<INodeInfo>();
            Settings = new SessionSettings();
            _asResolver = asResolver;
            _logger = new Logger();
        }

        public SessionModel(ISessionsFactory sessionsFactory, IDNSResolver dnsResolver, IASResolver asResolver)
            : this(asResolver)
        {
            _dnsResolver = dnsResolver;
            _asResolver = asResolver;
            _session = sessionsFactory.CreateSession();
            _session.SessionStatusChanged += HandleSessionStatusChanged;
            _session.TraceAdded += HandleSessionTraceAdded;
        }

        private void HandleSessionTraceAdded(Object sender, ItemEventArgs<ITracert> e)
        {
            // Hops of the new trace reach the nodes from here on, and TraceAdded listeners are
            // told only after the subscription is in place.
            e.Item.HopAdded += HandleTracertHopAdded;
            RaiseTraceAddedEvent(e.Item);
        }

        // Обработчик для события добавления хоста в маршрут.
        private void HandleTracertHopAdded(Object sender, ItemEventArgs<TraceHop> e)
        {
            INodeInfo nodeInfo = GetNodeInfo(e.Item.Number);
            // The node counts the hop before listeners are notified, so HopAdded handlers see the
            // updated statistics.
            nodeInfo.AddHop(e.Item);
            RaiseHopAddedEvent(e.Item);
        }
        
        // Обработчик события изменения статуса вызова трассировки. 
        private void HandleSessionStatusChanged(Object sender, EventArgs e)
        {
            EventHandler<ItemEventArgs<SessionStatus>> statusChanged;
            // Raising the event under the same lock as Start and Stop keeps notifications from
            // overlapping those calls. Monitor locks are reentrant, so a status change raised on
            // the calling thread inside Start or Stop does not block.
            lock (_locker)
            {
                statusChanged = StatusChanged;
                if (statusChanged != null)
                    statusChanged(this, new ItemEventArgs<SessionStatus>(Status));
            }
        }
        
        private void RaiseTraceAddedEvent(ITracert tracert)
        {
            // Copying the delegate first keeps it from becoming null between the check and the
            // call.
            EventHandler<ItemEventArgs<ITracert>> handler = TraceAdded;
            if (handler != null)
                handler(this, new ItemEventArgs<ITracert>(tracert));
        }
        
        private void RaiseHopAddedEvent(TraceHop hop)
        {
            EventHandler<ItemEventArgs<TraceHop>> handler = HopAdded;
            if (handler != null)
                handler(this, new ItemEventArgs<TraceHop>(hop));
        }

        public SessionSettings Settings { get; private set; }

        public ILogger Logger
        {
            get
            {
                return _logger;
            }
        }

        public List<INodeInfo> Nodes { get; private set; }

        public SessionStatus Status
        {
            get { return _session.Status; }
        }

        public event EventHandler<ItemEventArgs<SessionStatus>> StatusChanged;
        
        public event EventHandler<ItemEventArgs<ITracert>> TraceAdded;

        public event EventHandler<ItemEventArgs<TraceHop>> HopAdded;
        
        public List<ITracert> GetTraces()
        {
            return _session.GetTraces();
        }

        public void Start()
        {
            lock(_locker)
            {
                // A running session must be stopped before it can be started again; otherwise this
                // throws.
                if(Status == SessionStatus.Run)
                    throw new ApplicationException("Session is running now. Stop first");
                
                // Clearing the nodes resets every per-hop statistic left from a previous run.
                Nodes.Clear();
                _session.Start(Settings, _logger);
            }
        }

        public void Stop()
        {
            lock(_locker)
            {
                _session.Stop();
            }
        }

        private INodeInfo GetNodeInfo(int number)
        {
            // Nodes are keyed by hop number; a hop number seen for the first time creates a node
            // that uses the model's resolvers.
            INodeInfo nodeInfo = Nodes.FirstOrDefault(p => p != null && p.Hop == number);
            if(nodeInfo == null)
            {
                nodeInfo = new NodeInfo(number, _dnsResolver, _asResolver);
                Nodes.Add(nodeInfo);
            }
            
            return nodeInfo;
        }
    }
}
