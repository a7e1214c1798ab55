using System;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Аргументы события, несущие один элемент
    /// </summary>
    public class ItemEventArgs<T> : EventArgs
    {
        public ItemEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }
}
