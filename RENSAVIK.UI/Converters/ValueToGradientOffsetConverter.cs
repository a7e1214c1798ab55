using System;
using System.Windows.Data;

namespace RENSAVIK.UI.Converters
{
    /// <summary>
    /// Converts value to gradient offset data.
    /// </summary>
    internal class ValueToGradientOffsetConverter : IValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the ValueToGradientOffsetConverter class.
        /// </summary>
        public ValueToGradientOffsetConverter()
        {
            MinValue = 0;
            MaxValue = 1000;
        }

        /// <summary>
        /// Gets or sets MinValue.
        /// </summary>
        public int MinValue { get; set; }

        /// <summary>
        /// Gets or sets MaxValue.
        /// </summary>
        public int MaxValue { get; set; }

        /// <summary>
        /// Converts value to gradient offset.
        /// </summary>
        /// <returns>Gradient offset.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double v = (int)value;
            return (v - this.MinValue) / (this.MaxValue - this.MinValue);
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
