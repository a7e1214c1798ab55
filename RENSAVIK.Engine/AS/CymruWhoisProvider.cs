using System;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine.AS
{
    internal class CymruWhoisProvider : BaseWhoisProvider
    {
        private const char ReplyTableSeparator = '|';
        private const String ASName = "AS Name";
        private const String ASNumber = "AS";

        protected override string Server
        {
            get
            {
                return "whois.cymru.com";
            }
        }

        protected override Boolean TryParseASInfo(String whois, out ASInformation result)
        {
            var success = false;
            result = ASInformation.Empty;
            var lines = whois.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < lines.Length - 1; i++)
            {
                var columns = lines[i].Split(ReplyTableSeparator);
                var nameIndex = GetIndexOfString(columns, ASName);
                var numberIndex = GetIndexOfString(columns, ASNumber);
                var values = lines[i + 1].Split(ReplyTableSeparator);
                var originAS = String.Empty;
                var originASName = String.Empty;
                if (nameIndex != -1)
                {
                    originASName = values[nameIndex].Trim();
                    success = true;
                }
                if (numberIndex != -1)
                {
                    originAS = values[numberIndex].Trim();
                    success = true;
                }

                if (success)
                {
                    result = new ASInformation(ParseNumber(originAS), originASName);
                    break;
                }
            }

            return success;
        }

        private static int GetIndexOfString(String[] stringArray, String str)
        {
            var result = -1;
            for (var i = 0; i < stringArray.Length; i++)
            {
                if (String.CompareOrdinal(stringArray[i].Trim(), str) == 0)
                {
                    result = i;
                    break;
                }
            }

            return result;
        }

        protected override String GetWhoisQuery(string ipAddress)
        {
            return ipAddress;
        }
    }
}
