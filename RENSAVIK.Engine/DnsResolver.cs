using System;
using System.Diagnostics;
using System.Net;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine
{
    /// <summary>
    /// Разрешение имени хоста по его IP-адресу (обратный DNS)
    /// </summary>
    public class DnsResolver : IDNSResolver
    {
        /// <summary>
        /// Разрешить доменное имя для IP-адреса
        /// </summary>
        /// <param name="ipAddress">IP-адрес; null у хопа, не ответившего вовремя</param>
        /// <returns>Имя хоста или null, если имени нет</returns>
        public string ResolveDns(IPAddress ipAddress)
        {
            if (ipAddress == null)
            {
                return null;
            }

            try
            {
                return Dns.GetHostEntry(ipAddress).HostName;
            }
            catch (Exception e)
            {
                Trace.TraceInformation("Can not resolve host name of {0}. Message is: {1}", ipAddress, e.Message);
                return null;
            }
        }
    }
}
