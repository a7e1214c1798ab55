using System.Windows;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.UI.Foundation.Services
{
    /// <summary>
    /// A tool the starter runs: it builds its parts and gives back the view to show.
    /// </summary>
    public interface ITool
    {
        /// <summary>
        /// Gets the tool name (the main window title).
        /// </summary>
        string ToolName { get; }

        /// <summary>
        /// Starts the tool.
        /// </summary>
        /// <param name="container">The container with the application services.</param>
        /// <returns>The view to show in the main window.</returns>
        FrameworkElement Start(IIoCContainer container);
    }
}
