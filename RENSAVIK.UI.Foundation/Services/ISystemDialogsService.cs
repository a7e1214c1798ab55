using System.Windows.Media;

namespace RENSAVIK.UI.Foundation.Services
{
    /// <summary>
    /// Represents a service for showing system dialogs.
    /// </summary>
    public interface ISystemDialogsService
    {
        /// <summary>
        /// Opens the color picker dialog.
        /// </summary>
        /// <returns>The selected color, or the original one.</returns>
        Color PickColor(Color oldColor);

        /// <summary>
        /// Opens the "select file" dialog.
        /// </summary>
        /// <returns>The selected file name, or the original one.</returns>
        string GetFileName(string file);
    }
}
