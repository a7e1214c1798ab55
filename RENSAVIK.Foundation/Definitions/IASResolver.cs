using System.Net;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Интерфейс для получения информации об автономной системе
    /// </summary>
    public interface IASResolver
    {
        /// <summary>
        /// Looks up the autonomous system that the given address belongs to.
        /// </summary>
        ASInformation ResolveASInfo(IPAddress ipAddress);
    }
}
