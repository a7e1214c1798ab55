namespace RENSAVIK.UI.Foundation.Messages
{
    /// <summary>
    /// Asks the window showing the named view to hide.
    /// </summary>
    public class HideWindowMessage
    {
        /// <param name="viewName">The type name of the view the window shows.</param>
        public HideWindowMessage(string viewName)
        {
            ViewName = viewName;
        }

        /// <summary>
        /// Gets the type name of the view whose window is to hide.
        /// </summary>
        public string ViewName { get; private set; }
    }
}
