using System;
using System.Diagnostics;
using System.Net;
using System.Xml.Linq;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.GeoCode
{
    /// <summary>
    ///   Asks the hostip.info service where an address is.
    /// </summary>
    public class GeoCodeWhoisProvider
    {
        private const string Server = "api.hostip.info";
        private const string QueryFormat = "http://{0}:{1}/?ip={2}&position=true";
        private const int RequestTimeout = 10000;

        /// <summary>
        ///   Gets the GML reply of hostip.info for the address.
        /// </summary>
        /// <param name="ip">The address to locate.</param>
        /// <returns>The reply's root element, or null when there is no answer.</returns>
        public XElement ResolveGeoCode(IPAddress ip)
        {
            try
            {
#pragma warning disable SYSLIB0014 // WebRequest serves both net48 and net10.0 without another reference
                var request = (HttpWebRequest)WebRequest.Create(String.Format(QueryFormat, Server, Constants.UI.HttpPort, ip));
#pragma warning restore SYSLIB0014
                request.Timeout = RequestTimeout;
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    return XElement.Load(stream);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Can not receive geo code from server {0}. Message is: {1}", Server, e.Message);
                return null;
            }
        }
    }
}
