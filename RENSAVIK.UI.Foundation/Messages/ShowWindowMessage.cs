namespace RENSAVIK.UI.Foundation.Messages
{
    /// <summary>
    /// Asks the window showing the named view to show.
    /// </summary>
    public class ShowWindowMessage
    {
        /// <param name="viewName">The type name of the view the window shows.</param>
        public ShowWindowMessage(string viewName)
        {
            ViewName = viewName;
        }

        /// <summary>
        /// Gets the type name of the view whose window is to show.
        /// </summary>
        public string ViewName { get; private set; }
    }
}
