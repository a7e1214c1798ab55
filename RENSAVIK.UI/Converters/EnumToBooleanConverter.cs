/*
 * Binds an enum property to radio-style booleans: true when the value equals the parameter, and
 * only a checked state writes the parameter back.
 */
using System;
using System.Windows.Data;

namespace RENSAVIK.UI.Converters
{
  public class EnumToBooleanConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return value.Equals(parameter);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value.Equals(false)) return Binding.DoNothing;
      return parameter;
    }
  }
}
