/*
 * Turns a ColumnID value into that column's header text, taken from ColumnIDHelper.GetHeaderById,
 * for use in bindings.
 */
using RENSAVIK.UI.Foundation.Definitions;
using RENSAVIK.UI.Main.RouteStats.ColumnsContextMenu;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RENSAVIK.UI.Converters
{
    internal class ColumnIDToHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source returns UnsetValue, so the binding uses its fallback or default value.
            // Any non-null value must be a ColumnID, or the cast throws.
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            return ColumnIDHelper.GetHeaderById((ColumnID)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
