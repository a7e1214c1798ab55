namespace RENSAVIK.UI.Foundation.Messages
{
    /// <summary>
    /// Tells (when a trace stops) that the latency thresholds range is to be bound again.
    /// </summary>
    public class UpdateLatencyRangeBindingMessage
    {
    }
}
