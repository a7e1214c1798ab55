/*
 * Maps a numeric latency to a SolidColorBrush by comparing it against the low and high limits of a
 * ThresholdsSettings object. The settings sit in a dependency property so they can be bound.
 * Conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using RENSAVIK.UI.Foundation.Definitions;

namespace RENSAVIK.UI.Converters
{
    /// <summary>
    /// Converts latency to Threshold brush.
    /// </summary>
    internal class LatencyToBackgroundFromThresholdsConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// Exposes Threshold DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty ThresholdProperty = DependencyProperty.Register("Threshold", typeof(ThresholdsSettings), typeof(LatencyToBackgroundFromThresholdsConverter));

        /// <summary>
        /// Gets or sets Threshold.
        /// </summary>
        public ThresholdsSettings Threshold
        {
            get
            {
                return (ThresholdsSettings)GetValue(ThresholdProperty);
            }

            set
            {
                SetValue(ThresholdProperty, value);
            }
        }

        /// <summary>
        /// Converts latency to thresholds brush.
        /// </summary>
        /// <param name="value">Latency.</param>
        /// <returns>Threshold SolidColorBrush.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Without thresholds, UnsetValue makes WPF fall back to the target's fallback or
            // default value instead of applying a brush.
            if (Threshold == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // The value must be a boxed double, and any other type, including int, throws on this
            // unboxing cast.
            double latency = (double)value;
            var threshold = Threshold;
            Color color;
            // Both limits are inclusive and are checked in order: with LowLatency 50 and
            // HighLatency 150, latency 50 gives LowColor, 150 gives MediumColor and 151 gives
            // HighColor.
            if (latency <= threshold.LowLatency)
            {
                color = threshold.LowColor;
            }
            else if (latency <= threshold.HighLatency)
            {
                color = threshold.MediumColor;
            }
            else
            {
                color = threshold.HighColor;
            }

            return new SolidColorBrush(color);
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
