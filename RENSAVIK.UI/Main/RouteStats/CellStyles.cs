using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RENSAVIK.UI.Main.RouteStats
{
    /// <summary>
    /// Styles of the hops grid cells (TextBlock).
    /// </summary>
    public static class CellStyles
    {
        static CellStyles()
        {
            GeneralCellStyle = new Style(typeof(TextBlock));
            GeneralCellStyle.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(2, 0, 2, 0)));
            GeneralCellStyle.Seal();

            HostCellStyle = new Style(typeof(TextBlock), GeneralCellStyle);
            HostCellStyle.Setters.Add(new Setter(TextBlock.FontStyleProperty, FontStyles.Italic));
            HostCellStyle.Seal();

            NullIPCellStyle = new Style(typeof(TextBlock), GeneralCellStyle);
            NullIPCellStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, Brushes.Gray));
            NullIPCellStyle.Seal();
        }

        /// <summary>
        /// Gets the style of the cells of a node that answered.
        /// </summary>
        public static Style GeneralCellStyle { get; private set; }

        /// <summary>
        /// Gets the style of the cells of the host rows added under an expanded node.
        /// </summary>
        public static Style HostCellStyle { get; private set; }

        /// <summary>
        /// Gets the style of the cells of a node without an address (no answer).
        /// </summary>
        public static Style NullIPCellStyle { get; private set; }
    }
}
