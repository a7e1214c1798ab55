/*
 * WPF value converter that lets a non-empty string through and turns null or an empty string into
 * DependencyProperty.UnsetValue; it works in one direction only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RENSAVIK.TopologyMap.Drawers
{
    class EmptyStringToUnsetValueConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a string throws InvalidCastException here, while null casts
            // without error and ends up as UnsetValue.
            string str = (string) value;
            if (!string.IsNullOrEmpty(str))
            {
                return str;
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
