using System;

using RENSAVIK.Foundation;

using System.Linq;

using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.AS
{
    /// <summary>
    ///   PrefixWhoisProvider provides whois queries for prefix lookup.
    /// </summary>
    internal class PrefixWhoisProvider : BaseWhoisProvider
    {
        #region Implementation

        /// <summary>
        ///   Gets whois query server.
        /// </summary>
        protected override string Server
        {
            get { return "whois.pwhois.net"; }
        }

        /// <summary>
        ///   Tries to parse whois query result.
        /// </summary>
        /// <param name = "whois">Whois query result.</param>
        /// <param name = "result">Resulting by parsing the whois query asinformation.</param>
        /// <returns>Success or not.</returns>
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
                if (row.StartsWith(ASNumberStartString))
                {
                    var index = row.IndexOf(ASNumberStartString);
                    asn = row.Substring(index + ASNumberStartString.Length).Trim();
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
            return ipAddress;
        }

        #endregion

        #region Constants

        /// <summary>
        ///   AS number start string.
        /// </summary>
        private const string ASNumberStartString = "Origin-AS:";

        /// <summary>
        ///   AS Name start string.
        /// </summary>
        private const string ASNameStartString = "AS-Org-Name:";

        #endregion
    }
}
