/*
 * Picks one settings view model from a bound collection by matching the simple class name of each
 * item's runtime type to the string passed as the converter parameter; conversion is one-way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using RENSAVIK.UI.Foundation.Definitions;
using RENSAVIK.UI.Settings.Thresholds;

namespace RENSAVIK.UI.Converters
{
    /// <summary>
    /// Converts string to ViewModel.
    /// </summary>
    public class StringToViewModelConverter : IValueConverter
    {
        /// <summary>
        /// Converts to ViewModel.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            IEnumerable<IComponentSettingsViewModel> viewModels = (IEnumerable<IComponentSettingsViewModel>)value;
            string modelType = (string)parameter;

            // GetType().Name has no namespace, so the parameter must be a bare class name such as
            // "ThresholdsSettingsViewModel". The first match wins if two types share that name.
            IComponentSettingsViewModel model = viewModels.FirstOrDefault(p => p.GetType().Name == modelType);
            // No match throws instead of binding null.
            if (model == null)
                throw new ArgumentException(string.Format("Cannot find ViewModel: {0}", parameter));

            return model;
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
