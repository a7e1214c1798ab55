namespace RENSAVIK.UI.Foundation.Services
{
    /// <summary>
    /// Represents a service for showing message boxes to end user.
    /// </summary>
    public interface IMessageBoxService
    {
        /// <summary>
        /// Requests confirmation from the end user.
        /// </summary>
        /// <returns>True, if user confirmed, false otherwise.</returns>
        bool ShowYesNo(string message);

        /// <summary>
        /// Shows a message with the OK button.
        /// </summary>
        void ShowOk(string message);

        /// <summary>
        /// Shows the error message to the user.
        /// </summary>
        void ShowError(string message);

        /// <summary>
        /// Shows the error message with the header to the user.
        /// </summary>
        void ShowError(string header, string message);

        /// <summary>
        /// Shows an information message to the end user.
        /// </summary>
        /// <returns>True, if user confirmed the message, false otherwise.</returns>
        bool ShowInformationOk(string message);
    }
}
