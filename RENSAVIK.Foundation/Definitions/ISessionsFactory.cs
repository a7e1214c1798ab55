namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Produces new ITraceSession instances on each CreateSession call.
    /// </summary>
    public interface ISessionsFactory
    {
        ITraceSession CreateSession();
    }
}
