using System;
using System.Globalization;
using System.Windows.Data;

namespace RENSAVIK.UI.Converters
{
    /// <summary>
    /// Shows the trace time as "HH:mm:ss" and gives it back as the six digits "HHmmss"
    /// that RouteStatsViewModel.TraceTime takes.
    /// </summary>
    internal class TraceTimeToDigitsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            return text == null ? value : text.Replace(":", string.Empty).Trim();
        }
    }
}
