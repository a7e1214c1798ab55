using System.Windows.Media;

namespace RENSAVIK.UI.Starter.Services
{
    using RENSAVIK.UI.Foundation.Services;

    /// <summary>
    /// Represents a service for showing system dialogs.
    /// </summary>
    public class SystemDialogsService : ISystemDialogsService
    {
        /// <summary>
        /// Opens the color picker dialog.
        /// </summary>
        /// <param name="oldColor">
        /// The original color.
        /// </param>
        /// <returns>
        /// The selected color.
        /// </returns>
        public Color PickColor(Color oldColor)
        {
            // AllowFullOpen and FullOpen make the dialog open with the custom colour panel already
            // expanded.
            var dlg = new System.Windows.Forms.ColorDialog();
            dlg.AnyColor = true;
            dlg.AllowFullOpen = true;
            dlg.FullOpen = true;
            // The dialog does not preselect oldColor. Cancelling returns oldColor unchanged.
            var result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Copies each channel from the WinForms colour into the WPF Color, e.g. A=255,
                // R=0, G=128, B=255 stays the same.
                var newcolor = new Color();
                newcolor.A = dlg.Color.A;
                newcolor.R = dlg.Color.R;
                newcolor.G = dlg.Color.G;
                newcolor.B = dlg.Color.B;
                return newcolor;
            }
            return oldColor;
        }

        /// <summary>
        /// Opens the "select file" dialog.
        /// </summary>
        /// <param name="file">
        /// The original file name.
        /// </param>
        /// <returns>
        /// The selected file name.
        /// </returns>
        public string GetFileName(string file)
        {
            var fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.FileName = file;
            // The user may type a name for a file that does not exist yet.
            fileDialog.CheckFileExists = false;
            // The dialog starts in the process's current directory, not the folder of the given
            // file.
            fileDialog.InitialDirectory = System.Environment.CurrentDirectory;
            System.Windows.Forms.DialogResult result = fileDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                return fileDialog.FileName;
            }
            return file;
        }
    }
}
