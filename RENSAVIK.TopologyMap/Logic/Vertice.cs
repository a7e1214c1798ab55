/*
 * Holds the state of one graph vertex: its fixed level, its final and unreachable flags, and an
 * attached item whose replacement is announced through ItemChanged.
 */
using System;

namespace RENSAVIK.TopologyMap.Logic
{
    public class Vertice
    {
        public EventHandler ItemChanged;

        public Vertice(int level, bool isFinal)
        {
            IsFinal = isFinal;
            Level = level;
            IsUnreachable = false;
        }

        public bool IsUnreachable { get; set; }

        /// <summary>
        /// Endphase das Element bekommt einen Haken
        /// </summary>
        public bool IsFinal { get; set; }

        /// <summary>
        /// Ebene
        /// </summary>
        public int Level { get; private set; }

        private object _item;
        public object Item
        {
            get { return _item; }
            set
            {
                // Compares by reference, so assigning the same object again raises no event.
                if (_item != value)
                {
                    _item = value;
                    if (ItemChanged != null) ItemChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
