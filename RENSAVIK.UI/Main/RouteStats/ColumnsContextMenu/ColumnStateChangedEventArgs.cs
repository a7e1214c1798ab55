using System;
using RENSAVIK.UI.Foundation.Definitions;

namespace RENSAVIK.UI.Main.RouteStats.ColumnsContextMenu
{
    /// <summary>
    /// Event args for ColumnStateChanged.
    /// </summary>
    internal class ColumnStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Column ID.
        /// </summary>
        public ColumnID ColumnId { get; private set; }

        /// <summary>
        /// Column state.
        /// </summary>
        public bool NewState { get; private set; }

        /// <summary>
        /// Initializes a new instance of ColumnStateChangedEventArgs class.
        /// </summary>
        /// <param name="columnId">ID of changed column.</param>
        /// <param name="newState">New state, true = ON.</param>
        public ColumnStateChangedEventArgs(ColumnID columnId, bool newState)
        {
            // The setters are private and used only here, so handlers receive a fixed column and
            // state that they cannot alter.
            ColumnId = columnId;
            NewState = newState;
        }
    }
}
