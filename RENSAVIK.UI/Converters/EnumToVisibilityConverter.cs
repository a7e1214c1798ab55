/*
 * Shows an element when the bound value equals the converter parameter and collapses it otherwise;
 * converting back always returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RENSAVIK.UI.Converters
{
	public class EnumToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value.Equals(parameter) ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
