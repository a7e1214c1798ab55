namespace RENSAVIK.UI.Foundation.Messages
{
    /// <summary>
    /// Asks the view to focus its default control.
    /// </summary>
    public class FocusDefaultButtonMessage
    {
    }
}
