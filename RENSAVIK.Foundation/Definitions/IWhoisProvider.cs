using System.Net;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Queries whois for an address, returning raw response text or AS information.
    /// </summary>
    public interface IWhoisProvider
    {
        string GetWhoisResponse(IPAddress ipAddress);
        ASInformation ResolveASInfo(IPAddress ipAddress);
    }
}
