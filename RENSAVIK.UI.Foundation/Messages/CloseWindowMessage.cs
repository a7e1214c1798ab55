namespace RENSAVIK.UI.Foundation.Messages
{
    /// <summary>
    /// Asks the window showing the named view to close with the given dialog result.
    /// </summary>
    public class CloseWindowMessage
    {
        /// <param name="viewName">The type name of the view the window shows.</param>
        /// <param name="dialogResult">The dialog result to close with.</param>
        public CloseWindowMessage(string viewName, bool? dialogResult)
        {
            ViewName = viewName;
            DialogResult = dialogResult;
        }

        /// <summary>
        /// Gets the type name of the view whose window is to close.
        /// </summary>
        public string ViewName { get; private set; }

        /// <summary>
        /// Gets the dialog result.
        /// </summary>
        public bool? DialogResult { get; private set; }
    }
}
