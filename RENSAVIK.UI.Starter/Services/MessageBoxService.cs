namespace RENSAVIK.UI.Starter.Services
{
    using System.Windows;

    using RENSAVIK.UI.Foundation.Services;
    using RENSAVIK.UI.Starter.Properties;

    /// <summary>
    /// Represents a service for showing yes/no message boxes to end user.
    /// </summary>
    internal sealed class MessageBoxService : IMessageBoxService
    {
        /// <summary>
        /// Requests confirmation from the end user before running the action.
        /// </summary>
        /// <param name="message">
        /// The message to display.
        /// </param>
        /// <returns>
        /// True, if user confrmed the actions, false otherwise.
        /// </returns>
        public bool ShowYesNo(string message)
        {
            // Only the Yes button counts as confirmation. Yes is also the default button, so
            // pressing Enter confirms.
            var result = MessageBox.Show(
                message,
                Resources.MessageBoxServiceShowYesNoTitle,
                MessageBoxButton.YesNo,
                MessageBoxImage.Information,
                MessageBoxResult.Yes);
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Shows an informational message with a single OK button, under the same title as the
        /// yes/no prompt. The result is not used.
        /// </summary>
        public void ShowOk(string message)
        {
            MessageBox.Show(
                message,
                Resources.MessageBoxServiceShowYesNoTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Information,
                MessageBoxResult.Yes);
        }

        /// <summary>
        /// Shows the error message to the user.
        /// </summary>
        /// <param name="message">
        /// The message to show.
        /// </param>
        public void ShowError(string message)
        {
            // Uses the error title from resources as the header.
            ShowError(Resources.MessageBoxServiceShowErrorTitle, message);
        }

        /// <summary>
        /// Shows the error message to the user.
        /// </summary>
        /// <param name="header">
        /// The message header.
        /// </param>
        /// <param name="message">
        /// The message to show.
        /// </param>
        public void ShowError(string header, string message)
        {
            MessageBox.Show(message, header, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.Yes);
        }

        /// <summary>
        /// Shows an information message to the end user.
        /// </summary>
        /// <param name="message">
        /// The message to display.
        /// </param>
        /// <returns>
        /// True, if user confirmed the message, false otherwise.
        /// </returns>
        public bool ShowInformationOk(string message)
        {

            // With only an OK button, closing the box with Escape or the close button also returns
            // OK.
            var result = MessageBox.Show(
                message,
                Resources.MessageBoxServiceShowYesNoTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Information,
                MessageBoxResult.OK);
            return result == MessageBoxResult.OK;
        }

    }
}
