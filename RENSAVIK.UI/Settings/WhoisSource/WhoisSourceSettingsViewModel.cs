using System;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.ComponentSettings;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Definitions;

namespace RENSAVIK.UI.Settings.WhoisSource
{
    /// <summary>
    /// Whois source setting view model.
    /// </summary>
    internal class WhoisSourceSettingsViewModel : ObservableObject, IComponentSettingsViewModel
    {
        /// <summary>
        /// Links to ConfigurationManager.
        /// </summary>
        private readonly IConfigurationManager _configurationManager;

        /// <summary>
        /// Message response change args.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs ASResolverSettingsChangeArgs;

        /// <summary>
        /// Current ASResolverSettings.
        /// </summary>
        private ASResolverSettings _asResolverSettings;

        /// <summary>
        /// Gets ASResolverSettings.
        /// </summary>
        public ASResolverSettings ASResolverSettings
        {
            get
            {
                return _asResolverSettings;
            }

            set
            {
                if (_asResolverSettings != value)
                {
                    _asResolverSettings = value;
                    OnPropertyChanged(ASResolverSettingsChangeArgs);
                }
            }
        }

        /// <summary>
        /// Static constructor.
        /// Initializes all on-change event args.
        /// </summary>
        static WhoisSourceSettingsViewModel()
        {
            ASResolverSettingsChangeArgs = PropertyHelper.CreateArgs<WhoisSourceSettingsViewModel>(x => x.ASResolverSettings);
        }

        /// <summary>
        /// Initializes a new instance of the WhoisSourceSettingsViewModel class.
        /// </summary>
        public WhoisSourceSettingsViewModel(IConfigurationManager configurationManager)
        {
            _configurationManager = configurationManager;
            ASResolverSettings = new ASResolverSettings();
        }

        /// <summary>
        /// Performs ASResolverSettings initialization.
        /// </summary>
        public void Initialize()
        {
            ASResolverSettings = _configurationManager.GetConfiguration<ASResolverSettings>();
        }

        /// <summary>
        /// Saves all changes.
        /// </summary>
        public void AcceptChanges()
        {
            _configurationManager.SetConfiguration(ASResolverSettings);
        }

        /// <summary>
        /// Drops all changes: takes the saved settings again.
        /// </summary>
        public void DeclineChanges()
        {
            Initialize();
        }

        /// <summary>
        /// Sets ASResolverSettings to default.
        /// The settings do not notify, so a new default object is set for the bindings to see it.
        /// </summary>
        public void SetDefault()
        {
            var settings = new ASResolverSettings();
            settings.SetDefault();
            ASResolverSettings = settings;
        }

        /// <summary>
        /// Gets a value indicating whether the whois source is one of the known sources.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return Enum.IsDefined(typeof(RENSAVIK.Foundation.Definitions.WhoisSource), ASResolverSettings.SourceType);
            }
        }

        /// <summary>
        /// Returns true if current ASResolverSettings is Default.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return ASResolverSettings.IsDefault;
            }
        }
    }
}
