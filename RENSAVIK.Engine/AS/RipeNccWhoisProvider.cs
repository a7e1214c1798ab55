using System;

using RENSAVIK.Foundation;

using System.Linq;

using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.AS
{
    /// <summary>
    ///   Provides interface to RIPE NCC whois queries and resulting info parsing.
    /// </summary>
    internal class RipeNccWhoisProvider : BaseWhoisProvider
    {
        /// <summary>
        ///   Gets server name.
        /// </summary>
        protected override string Server
        {
            get { return "ris.ripe.net"; }
        }

        /// <summary>
        ///   Tries parse resulting text from whois queries.
        /// </summary>
        /// <param name = "whois">The results from the query.</param>
        /// <param name = "result">The AS info.</param>
        /// <returns>Parsing result - success or not.</returns>
        protected override bool TryParseASInfo(string whois, out ASInformation result)
        {
            var parseSuccess = false;
            result = ASInformation.Empty;

            // normalize whois incoming string
            string asn = null;
            string asName = null;

            // loop bt the strings in the query result
            foreach (var row in whois.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()))
            {
                if (row.StartsWith(ASNStartString))
                {
                    var index = row.IndexOf(ASNPrefix);
                    asn = row.Substring(index + ASNPrefix.Length).Trim();
                    parseSuccess = true;
                }

                if (row.StartsWith(ASNameStartString))
                {
                    var index = row.IndexOf(ASNameStartString);
                    asName = row.Substring(index + ASNameStartString.Length).Trim();
                    parseSuccess = true;
                }

                if (asn != null && asName != null)
                {
                    break;
                }
            }

            if (parseSuccess)
            {
                result = new ASInformation(ParseNumber(asn), asName);
            }

            return parseSuccess;
        }

        /// <summary>
        ///   Generates whois query.
        /// </summary>
        /// <param name = "ipAddress">The IP address to get ASN information for.</param>
        /// <returns>Whois query.</returns>
        protected override string GetWhoisQuery(string ipAddress)
        {
            return string.Format(QueryFormatString, ipAddress);
        }

        /// <summary>
        ///   Query format string.
        /// </summary>
        private const string QueryFormatString = "-1 -M {0}";

        /// <summary>
        ///   ASN start string.
        /// </summary>
        private const string ASNStartString = "origin:";

        /// <summary>
        ///   ASN prefix.
        /// </summary>
        private const string ASNPrefix = "AS";

        /// <summary>
        ///   ASName start string.
        /// </summary>
        private const string ASNameStartString = "descr:";
    }
}
