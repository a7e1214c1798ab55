/*
 * Combines a sent count and a received count from a multi-binding into a receipt percentage
 * string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RENSAVIK.UI.Converters
{
    internal class SentRecvToReceiptPercentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both values must be boxed ints. Anything else yields null and no text.
            if (!(values[0] is int) || !(values[1] is int))
            {
                return null;
            }

            double sent = (int) values[0];
            double received = (int)values[1];
            // Zero sent gives null instead of dividing by zero. For example, 8 received of 10 sent
            // gives 0.8, which "P" formats as 80 percent using the current culture.
            return sent == 0 ? null : (received / sent).ToString("P");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
