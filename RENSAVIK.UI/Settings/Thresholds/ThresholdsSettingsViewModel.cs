using System;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Definitions;

namespace RENSAVIK.UI.Settings.Thresholds
{
    /// <summary>
    /// Thresholds setting view model.
    /// </summary>
    internal class ThresholdsSettingsViewModel : ObservableObject, IComponentSettingsViewModel
    {
        /// <summary>
        /// Links to ConfigurationManager.
        /// </summary>
        private readonly IConfigurationManager _configurationManager;

        /// <summary>
        /// Original ThresholdsSettings.
        /// </summary>
        private ThresholdsSettings _originalThresholdsSettings;

        /// <summary>
        /// Message response change args.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs ThresholdsSettingsChangeArgs;

        /// <summary>
        /// Current ThresholdsSettings.
        /// </summary>
        private ThresholdsSettings _thresholdsSettings;

        /// <summary>
        /// Gets ThresholdsSettings.
        /// </summary>
        public ThresholdsSettings ThresholdsSettings
        {
            get
            {
                return _thresholdsSettings;
            }

            set
            {
                if (_thresholdsSettings != value)
                {
                    _thresholdsSettings = value;
                    OnPropertyChanged(ThresholdsSettingsChangeArgs);
                }
            }
        }

        /// <summary>
        /// Static constructor.
        /// Initializes all on-change event args.
        /// </summary>
        static ThresholdsSettingsViewModel()
        {
            ThresholdsSettingsChangeArgs = PropertyHelper.CreateArgs<ThresholdsSettingsViewModel>(x => x.ThresholdsSettings);
        }

        /// <summary>
        /// Initializes a new instance of the ThresholdsSettingsViewModel class.
        /// </summary>
        public ThresholdsSettingsViewModel(IConfigurationManager configurationManager)
        {
            _configurationManager = configurationManager;
            ThresholdsSettings = new ThresholdsSettings();

            _originalThresholdsSettings = new ThresholdsSettings();
        }

        /// <summary>
        /// Performs ThresholdsSettings initialization.
        /// </summary>
        public void Initialize()
        {
            ThresholdsSettings = _configurationManager.GetConfiguration<ThresholdsSettings>();
            _originalThresholdsSettings.Initialize(ThresholdsSettings.SettingsXml);
        }

        /// <summary>
        /// Saves all changes.
        /// </summary>
        public void AcceptChanges()
        {
            _configurationManager.SetConfiguration<ThresholdsSettings>(ThresholdsSettings);
        }

        /// <summary>
        /// Drops all changes.
        /// </summary>
        public void DeclineChanges()
        {
        }

        /// <summary>
        /// Sets ThresholdsSettings to default.
        /// </summary>
        public void SetDefault()
        {
            ThresholdsSettings.SetDefault();
        }

        /// <summary>
        /// Gets a value indicating whether all ThresholdsSettings parameters are valid and can be saved.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return string.IsNullOrEmpty(ThresholdsSettings.Error);
            }
        }

        /// <summary>
        /// Gets a value indicating whether current ThresholdsSettings is not equal to original ThresholdsSettings.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return _originalThresholdsSettings.CompareTo(ThresholdsSettings) != 0;
            }
        }

        /// <summary>
        /// Returns true if current ThresholdsSettings is Default.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return ThresholdsSettings.IsDefault;
            }
        }
    }
}
