using System.Net;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Интерфейс для разрешения доменных имён
    /// </summary>
    public interface IDNSResolver
    {
        /// <summary>
        /// Разрешить доменное имя для IP-адреса
        /// </summary>
        /// <param name="ipAddress">IP-адрес, для которого нужно разрешить имя</param>
        /// <returns>Имя хоста</returns>
        string ResolveDns(IPAddress ipAddress);
    }
}
