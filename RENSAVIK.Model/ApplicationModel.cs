/*
 * Keeps a list of sessions, each built with the same factory and resolvers, and tells subscribers
 * when one is added or closed. CreateSession and CloseSession change the list under one lock and
 * raise their events while still holding it. The status changes of each created session are
 * watched, and once every listed session reports Stop, all receivers are stopped through the
 * shared ReceiverFactory instance.
 */
namespace RENSAVIK.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Engine.Receivers;
    using Foundation.Definitions;

    public class ApplicationModel : IApplicationModel
    {
        private readonly object _locker = new object();
        private readonly IDNSResolver _dnsResolver;
        private readonly IASResolver _asResolver;
        private readonly ISessionsFactory _sessionsFactory;
        private readonly List<ISessionModel> _sessions;
        
        public ApplicationModel(ISessionsFactory sessionsFactory, IDNSResolver dnsResolver, IASResolver asResolver)
        {
            _sessions = new List<ISessionModel>();
            _dnsResolver = dnsResolver;
            _asResolver = asResolver;
            _sessionsFactory = sessionsFactory;
        }

        public int SessionsCount
        {
            get { return _sessions.Count; }
        }

        /// <summary>
        /// Returns the internal list rather than a copy, so later adds and removes show through it.
        /// </summary>
        public List<ISessionModel> Sessions
        {
            get { return _sessions; }
        }

        public ISessionModel CreateSession()
        {
            lock (_locker)
            {
                var session = new SessionModel(_sessionsFactory, _dnsResolver, _asResolver);
            
                // Subscribing here is what lets this session's status changes trigger the
                // all-stopped check below.
                session.StatusChanged += HandleSessionStatusChanged;
                _sessions.Add(session);
                RaiseSessionAddedEvent(session);
                
                return session;
            }
        }

        private void HandleSessionStatusChanged(object sender, ItemEventArgs<SessionStatus> e)
        {
            // With two sessions, one at Stop and one running, nothing happens; when the second
            // reaches Stop, all receivers stop.
            var allStopped = _sessions.All(p => p.Status == SessionStatus.Stop);
            if (allStopped)
            {
                ReceiverFactory.Instance.StopAllReceivers();
            }
        }

        public void CloseSession(ISessionModel sessionModel)
        {
            lock (_locker)
            {
                // An unknown or already closed session is ignored, so it gets no second Stop call
                // and raises no second SessionClosed event.
                if(_sessions.Contains(sessionModel))
                {
                    // If Stop raises StatusChanged, the all-stopped check runs while this session
                    // is still listed.
                    sessionModel.Stop();
                    _sessions.Remove(sessionModel);
                    RaiseSessionClosedEvent(sessionModel);
                }
            }
        }

        public event EventHandler<ItemEventArgs<ISessionModel>> SessionAdded;

        public event EventHandler<ItemEventArgs<ISessionModel>> SessionClosed;
        
        private void RaiseSessionAddedEvent(ISessionModel sessionModel)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null reference.
            var handler = SessionAdded;

            if (handler != null)
            {
                handler(this, new ItemEventArgs<ISessionModel>(sessionModel));
            }
        }

        private void RaiseSessionClosedEvent(ISessionModel sessionModel)
        {
            var handler = SessionClosed;

            if (handler != null)
            {
                handler(this, new ItemEventArgs<ISessionModel>(sessionModel));
            }
        }
    }
}
