using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.UI.Main.RouteStats.ColumnsContextMenu
{
    using System.Windows.Input;

    /// <summary>
    /// Menu item with a command.
    /// </summary>
    internal class CommandMenuItem : ObservableObject
    {
        /// <summary>
        /// Gets command.
        /// </summary>
        public ICommand Command { get; private set; }

        /// <summary>
        /// Initializes a new instance of the CommandMenuItem class.
        /// </summary>
        public CommandMenuItem(ICommand command)
        {
            // The command is fixed for the item's lifetime and is stored as given, even when null.
            Command = command;
        }
    }
}
