using System.Windows.Input;

namespace RENSAVIK.UI.Foundation.Messages
{
    /// <summary>
    /// Gives the window showing the named view a command to run instead of closing.
    /// </summary>
    public class WireClosingCommandMessage
    {
        /// <param name="viewName">The type name of the view the window shows.</param>
        /// <param name="command">The command run on an attempt to close the window.</param>
        public WireClosingCommandMessage(string viewName, ICommand command)
        {
            ViewName = viewName;
            Command = command;
        }

        /// <summary>
        /// Gets the type name of the view whose window gets the command.
        /// </summary>
        public string ViewName { get; private set; }

        /// <summary>
        /// Gets the command run on an attempt to close the window.
        /// </summary>
        public ICommand Command { get; private set; }
    }
}
