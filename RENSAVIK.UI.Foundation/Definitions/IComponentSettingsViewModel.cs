namespace RENSAVIK.UI.Foundation.Definitions
{
    /// <summary>
    /// View model of one page of the settings dialog.
    /// </summary>
    public interface IComponentSettingsViewModel
    {
        /// <summary>
        /// Loads the settings.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Saves all changes.
        /// </summary>
        void AcceptChanges();

        /// <summary>
        /// Drops all changes.
        /// </summary>
        void DeclineChanges();

        /// <summary>
        /// Sets the settings to default.
        /// </summary>
        void SetDefault();

        /// <summary>
        /// Gets a value indicating whether the settings are valid and can be saved.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Gets a value indicating whether the settings are the default ones.
        /// </summary>
        bool IsDefault { get; }
    }
}
