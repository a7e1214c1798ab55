using System.Windows;
using System.Windows.Controls;

namespace RENSAVIK.UI.Main.RouteStats.ColumnsContextMenu
{
    /// <summary>
    /// Picks the menu item style by the kind of the columns menu item; none for the separator.
    /// </summary>
    internal class MenuItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// Gets or sets the style of the column items.
        /// </summary>
        public Style CheckBoxMenuItemStyle { get; set; }

        /// <summary>
        /// Gets or sets the style of the command items.
        /// </summary>
        public Style CommandMenuItemStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is CheckBoxMenuItem)
            {
                return CheckBoxMenuItemStyle;
            }

            if (item is CommandMenuItem)
            {
                return CommandMenuItemStyle;
            }

            return null;
        }
    }
}
