// A stand-in for MvvmLight (not served by the registry here), own code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GalaSoft.MvvmLight.Messaging
{
    /// <summary>
    /// Messenger holding its recipients weakly: a recipient that never unregisters
    /// is still collected, and its actions (kept per recipient) go with it.
    /// </summary>
    public class Messenger : IMessenger
    {
        private static readonly Messenger DefaultInstance = new Messenger();

        private readonly object _locker = new object();

        /// <summary>
        /// Recipients by message type.
        /// </summary>
        private readonly Dictionary<Type, List<WeakReference>> _recipients = new Dictionary<Type, List<WeakReference>>();

        /// <summary>
        /// Actions by recipient and message type; an entry lives only as long as its recipient.
        /// </summary>
        private readonly ConditionalWeakTable<object, Dictionary<Type, List<Delegate>>> _actions =
            new ConditionalWeakTable<object, Dictionary<Type, List<Delegate>>>();

        /// <summary>
        /// The messenger the application shares.
        /// </summary>
        public static IMessenger Default
        {
            get { return DefaultInstance; }
        }

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            if (recipient == null) throw new ArgumentNullException("recipient");
            if (action == null) throw new ArgumentNullException("action");

            var messageType = typeof(TMessage);
            lock (_locker)
            {
                var actions = _actions.GetOrCreateValue(recipient);
                List<Delegate> list;
                if (!actions.TryGetValue(messageType, out list))
                {
                    actions[messageType] = list = new List<Delegate>();
                }
                list.Add(action);

                List<WeakReference> recipients;
                if (!_recipients.TryGetValue(messageType, out recipients))
                {
                    _recipients[messageType] = recipients = new List<WeakReference>();
                }
                if (!recipients.Any(p => ReferenceEquals(p.Target, recipient)))
                {
                    recipients.Add(new WeakReference(recipient));
                }
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            var toCall = new List<Action<TMessage>>();
            lock (_locker)
            {
                List<WeakReference> recipients;
                if (!_recipients.TryGetValue(typeof(TMessage), out recipients))
                {
                    return;
                }

                recipients.RemoveAll(p => !p.IsAlive);
                foreach (var reference in recipients)
                {
                    var recipient = reference.Target;
                    Dictionary<Type, List<Delegate>> actions;
                    List<Delegate> list;
                    if (recipient != null && _actions.TryGetValue(recipient, out actions) &&
                        actions.TryGetValue(typeof(TMessage), out list))
                    {
                        toCall.AddRange(list.Cast<Action<TMessage>>());
                    }
                }
            }

            // called outside the lock: a recipient may unregister or send a message itself
            foreach (var action in toCall)
            {
                action(message);
            }
        }

        public void Unregister<TMessage>(object recipient)
        {
            if (recipient == null) return;

            lock (_locker)
            {
                Dictionary<Type, List<Delegate>> actions;
                if (_actions.TryGetValue(recipient, out actions))
                {
                    actions.Remove(typeof(TMessage));
                }

                List<WeakReference> recipients;
                if (_recipients.TryGetValue(typeof(TMessage), out recipients))
                {
                    recipients.RemoveAll(p => !p.IsAlive || ReferenceEquals(p.Target, recipient));
                }
            }
        }
    }
}
