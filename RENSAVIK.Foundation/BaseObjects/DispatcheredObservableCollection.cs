/*
 * An ObservableCollection that raises each change notification on the thread of every subscriber
 * that needs it. The CollectionChanged accessors keep subscribers in a private delegate field and
 * update it with a lock-free compare-and-swap loop. OnCollectionChanged copies that field and
 * walks its invocation list. A handler whose target is a DispatcherObject owned by another thread
 * is marshaled synchronously through that object's Dispatcher. Every other handler is called
 * directly on the thread that changed the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Windows.Threading;

namespace RENSAVIK.Foundation.BaseObjects
{
    /// <summary>
    /// Потокобезопасная реализация коллекции для работы с динамическими изменениями данных из других потоков
    /// </summary>
    /// <typeparam name="T">Тип данных, хранящихся в коллекции</typeparam>
    public class DispatcheredObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Holds the combined subscriber delegate. The accessors replace it as a whole and never
        /// change it in place, so a reader that copies it always sees a consistent handler list.
        /// </summary>
        private NotifyCollectionChangedEventHandler collectionChanged;

        /// <summary>
        /// Новый экземпляр класса <see cref="DispatcheredObservableCollection{T}"></see>
        /// </summary>
        public DispatcheredObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Новый экземпляр класса <see cref="DispatcheredObservableCollection{T}"/> 
        /// с заранее заданным списком <paramref name="list"/>
        /// </summary>
        public DispatcheredObservableCollection(List<T> list)
            : base(list)
        {
        }

        /// <summary>
        /// Новый экземпляр класса <see cref="DispatcheredObservableCollection{T}"/> 
        /// с заранее заданной коллекцией <paramref name="collection"/>
        /// </summary>
        public DispatcheredObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Событие, сигнализирующее об изменении коллекции
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                var oldEventHandler = this.collectionChanged;
                NotifyCollectionChangedEventHandler comparand;
                do
                {
                    comparand = oldEventHandler;
                    var newCollectionChanged = (NotifyCollectionChangedEventHandler)Delegate.Combine(comparand, value);
                    // CompareExchange stores the combined delegate only if the field still equals
                    // comparand. Otherwise it returns the value another thread wrote, and the loop
                    // retries on that value. If thread B adds a handler between A's read and A's
                    // exchange, A's exchange fails, returns B's delegate, and A recombines onto
                    // it, so neither handler is lost.
                    oldEventHandler = Interlocked.CompareExchange(ref this.collectionChanged, newCollectionChanged, comparand);
                }
                while (!ReferenceEquals(oldEventHandler, comparand));
            }

            remove
            {
                var oldEventHandler = this.collectionChanged;
                NotifyCollectionChangedEventHandler comparand;
                do
                {
                    comparand = oldEventHandler;
                    // Same retry loop as add, using Delegate.Remove. Removing a handler that is
                    // not subscribed leaves the list unchanged, and removing the last handler sets
                    // the field to null.
                    var newCollectionChanged = (NotifyCollectionChangedEventHandler)Delegate.Remove(comparand, value);
                    oldEventHandler = Interlocked.CompareExchange(ref this.collectionChanged, newCollectionChanged, comparand);
                }
                while (!ReferenceEquals(oldEventHandler, comparand));
            }
        }

        /// <summary>
        /// Обработка события изменения коллекции
        /// </summary>
        /// <param name="e">Содержит информацию об изменении</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // BlockReentrancy marks the collection busy until the using block ends. This makes the
            // base class reentrancy check apply to any handler that modifies the collection while
            // it is being notified.
            using (this.BlockReentrancy())
            {
                // Reads the field once, so adds or removes during the loop do not change which
                // handlers receive this notification.
                var eventHandler = this.collectionChanged;
                if (eventHandler == null)
                {
                    return;
                }

                var delegates = eventHandler.GetInvocationList();

                foreach (NotifyCollectionChangedEventHandler handler in delegates)
                {
                    // A static handler has a null Target, so it is never marshaled.
                    var dispatcherObject = handler.Target as DispatcherObject;
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                    {
                        // Dispatcher.Invoke is synchronous, so the changing thread waits until the
                        // handler finishes on the owner's thread at DataBind priority.
                        dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, e);
                    }
                    else
                    {
                        handler(this, e);
                    }
                }
            }
        }
    }
}
