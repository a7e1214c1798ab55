using System.Windows;
using System.Windows.Media;

namespace RENSAVIK.UI.Foundation.Services
{
    /// <summary>
    /// Represents a service for showing the windows.
    /// </summary>
    public interface IWindowService
    {
        /// <summary>
        /// Shows the content window, if exists. Creates a new content window otherwise.
        /// </summary>
        void ShowContentWindow(string title, FrameworkElement view, ImageSource icon = null, int? width = null, int? height = null);

        /// <summary>
        /// Displays the provided control as a window.
        /// </summary>
        void Show(string title, FrameworkElement view, ImageSource icon = null);

        /// <summary>
        /// Displays the provided control as a modal dialog.
        /// </summary>
        /// <returns>The dialog result.</returns>
        bool? ShowDialog(string title, FrameworkElement view);
    }
}
