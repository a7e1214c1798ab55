using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.AS
{
    internal abstract class BaseWhoisProvider : IWhoisProvider
    {
        protected abstract String Server { get; }

        protected abstract Boolean TryParseASInfo(String whois, out ASInformation result);

        protected abstract String GetWhoisQuery(String ipAddress);
       
        public String GetWhoisResponse(IPAddress ipAddress)
        {
            return GetWhoisInformation(Server, ipAddress);
        }

        public ASInformation ResolveASInfo(IPAddress ipAddress)
        {
            var asInfo = ASInformation.Empty;
            if (!ipAddress.IsPublic())
            {
                return asInfo;
            }

            try
            {
                var response = GetWhoisInformation(Server, ipAddress);
                if (!TryParseASInfo(response, out asInfo))
                {
                    Trace.TraceInformation("Can not parse Whois reply from server {0}.", Server);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Can not receive Whois info from server {0}. Message is: {1}", Server, e.Message);
            }

            return asInfo;
        }

        protected String GetWhoisInformation(String whoisServer, IPAddress ipAddress)
        {
            StringBuilder response = new StringBuilder();

            using TcpClient tcpcWhois = new TcpClient(whoisServer, Constants.UI.WhoisPort);
            NetworkStream nsWhois = tcpcWhois.GetStream();

            var bsWhois = new System.IO.BufferedStream(nsWhois);

            System.IO.StreamWriter swSend = new System.IO.StreamWriter(bsWhois);

            //Turn argument into bytes and send to buffer.
            var whoisQuery = GetWhoisQuery(ipAddress.ToString());
            swSend.WriteLine(whoisQuery);

            swSend.Flush();

            System.IO.StreamReader srReceive = new System.IO.StreamReader(bsWhois);

            while (!srReceive.EndOfStream)
            {
                response.AppendLine(srReceive.ReadLine());
            }
            return response.ToString();
        }

        protected static UInt32? ParseNumber(String str)
        {
            uint number;
            if (uint.TryParse(str, out number))
            {
                return number;
            }

            return null;
        } 
    }
}
