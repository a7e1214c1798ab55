using System;
using System.Globalization;
using System.Windows.Data;

namespace RENSAVIK.UI.Converters
{
    /// <summary>
    /// Converts the sent and received packet counts to the lost count,
    /// or to the loss percent when the parameter is "Percent".
    /// </summary>
    internal class SentRecvToLostConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(values[0] is int) || !(values[1] is int))
            {
                return null;
            }

            int sent = (int)values[0];
            int lost = sent - (int)values[1];
            if (string.Equals(parameter as string, "Percent", StringComparison.Ordinal))
            {
                return sent == 0 ? null : ((double)lost / sent).ToString("P1");
            }

            return lost.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
