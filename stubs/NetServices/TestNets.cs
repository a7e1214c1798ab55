// Test stand-in for the public servers whois.pwhois.net, ris.ripe.net, whois.cymru.com
// and api.hostip.info: the one data table of the three test nets, and each server's
// reply to a queried address, computed from that table in the format the server uses.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace RENSAVIK.Stubs.NetServices
{
    internal sealed class TestNet
    {
        public TestNet(string prefix, uint asNumber, string asName, string countryName, string countryCode, string city, double latitude, double longitude)
        {
            var parts = prefix.Split('/');
            Prefix = prefix;
            Network = ToUInt32(IPAddress.Parse(parts[0]));
            Mask = UInt32.MaxValue << (32 - int.Parse(parts[1], CultureInfo.InvariantCulture));
            ASNumber = asNumber;
            ASName = asName;
            CountryName = countryName;
            CountryCode = countryCode;
            City = city;
            Latitude = latitude;
            Longitude = longitude;
        }

        public string Prefix { get; }
        public uint Network { get; }
        public uint Mask { get; }
        public uint ASNumber { get; }
        public string ASName { get; }
        public string CountryName { get; }
        public string CountryCode { get; }
        public string City { get; }
        public double Latitude { get; }
        public double Longitude { get; }

        public bool Contains(IPAddress address)
        {
            return (ToUInt32(address) & Mask) == Network;
        }

        private static uint ToUInt32(IPAddress address)
        {
            var bytes = address.GetAddressBytes();
            return (uint)bytes[0] << 24 | (uint)bytes[1] << 16 | (uint)bytes[2] << 8 | bytes[3];
        }
    }

    internal static class TestNets
    {
        private static readonly TestNet[] Nets =
        {
            new TestNet("198.51.100.0/24", 64500, "RENSAVIK-CLIENT-NET", "NORWAY", "NO", "Oslo", 59.9139, 10.7522),
            new TestNet("192.0.2.0/24", 64501, "RENSAVIK-TRANSIT-NET", "SWEDEN", "SE", "Stockholm", 59.3293, 18.0686),
            new TestNet("203.0.113.0/24", 64502, "RENSAVIK-TARGET-NET", "ICELAND", "IS", "Reykjavik", 64.1466, -21.9426),
        };

        private static readonly XNamespace Gml = "http://www.opengis.net/gml";
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>The address a whois query asks for: its last word (flags such as "-1 -M" come before it).</summary>
        public static IPAddress ParseQuery(string query)
        {
            var word = (query ?? String.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            IPAddress address;
            if (word != null && IPAddress.TryParse(word, out address) && address.AddressFamily == AddressFamily.InterNetwork)
            {
                return address;
            }
            return null;
        }

        public static TestNet Find(IPAddress address)
        {
            return address == null ? null : Nets.FirstOrDefault(n => n.Contains(address));
        }

        /// <summary>whois.pwhois.net: "Name: value" lines.</summary>
        public static string PrefixWhois(string query)
        {
            var address = ParseQuery(query);
            if (address == null)
            {
                return "Error: Invalid query\n";
            }
            var net = Find(address);
            var reply = new StringBuilder();
            reply.Append("IP: ").Append(address).Append('\n');
            if (net == null)
            {
                reply.Append("Error: No prefix found for ").Append(address).Append('\n');
                return reply.ToString();
            }
            reply.Append("Origin-AS: ").Append(net.ASNumber).Append('\n');
            reply.Append("Prefix: ").Append(net.Prefix).Append('\n');
            reply.Append("AS-Org-Name: ").Append(net.ASName).Append('\n');
            reply.Append("City: ").Append(net.City).Append('\n');
            reply.Append("Country: ").Append(net.CountryName).Append('\n');
            reply.Append("Country-Code: ").Append(net.CountryCode).Append('\n');
            reply.Append("Latitude: ").Append(net.Latitude.ToString(CultureInfo.InvariantCulture)).Append('\n');
            reply.Append("Longitude: ").Append(net.Longitude.ToString(CultureInfo.InvariantCulture)).Append('\n');
            return reply.ToString();
        }

        /// <summary>ris.ripe.net (riswhois): "%" comments, then a route object.</summary>
        public static string RipeWhois(string query)
        {
            var reply = new StringBuilder();
            reply.Append("% This is RIPE NCC's Routing Information Service\n");
            reply.Append("% whois gateway to collected BGP Routing Tables\n");
            var address = ParseQuery(query);
            if (address == null)
            {
                reply.Append("%  Invalid query\n");
                return reply.ToString();
            }
            var net = Find(address);
            if (net == null)
            {
                reply.Append("%  No entries found\n");
                return reply.ToString();
            }
            reply.Append('\n');
            reply.Append("route:        ").Append(net.Prefix).Append('\n');
            reply.Append("origin:       AS").Append(net.ASNumber).Append('\n');
            reply.Append("descr:        ").Append(net.ASName).Append(", ").Append(net.CountryCode).Append('\n');
            reply.Append("source:       RISWHOIS\n");
            reply.Append('\n');
            return reply.ToString();
        }

        /// <summary>whois.cymru.com: a header line and one row, columns separated by '|'.</summary>
        public static string CymruWhois(string query)
        {
            var address = ParseQuery(query);
            if (address == null)
            {
                return "Error: no ASN or IP match on line 1.\n";
            }
            var net = Find(address);
            var number = net == null ? "NA" : net.ASNumber.ToString(CultureInfo.InvariantCulture);
            var name = net == null ? "NA" : net.ASName + ", " + net.CountryCode;
            return String.Format(CultureInfo.InvariantCulture, "{0,-8}| {1,-17}| {2}\n{3,-8}| {4,-17}| {5}\n",
                "AS", "IP", "AS Name", number, address, name);
        }

        /// <summary>api.hostip.info: the HostipLookupResultSet GML document.</summary>
        public static string HostipXml(string ip)
        {
            IPAddress address;
            var net = IPAddress.TryParse(ip ?? String.Empty, out address) && address.AddressFamily == AddressFamily.InterNetwork ? Find(address) : null;
            var hostip = new XElement("Hostip",
                new XElement("ip", ip),
                new XElement(Gml + "name", net == null ? "(Unknown City?)" : net.City),
                new XElement("countryName", net == null ? "(Unknown Country?)" : net.CountryName),
                new XElement("countryAbbrev", net == null ? "XX" : net.CountryCode));
            if (net == null)
            {
                hostip.Add(new XComment(" Co-ordinates are unavailable "));
            }
            else
            {
                hostip.Add(new XComment(" Co-ordinates are available as lng,lat "),
                    new XElement("ipLocation",
                        new XElement(Gml + "pointProperty",
                            new XElement(Gml + "Point",
                                new XAttribute("srsName", "http://www.opengis.net/gml/srs/epsg.xml#4326"),
                                new XElement(Gml + "coordinates",
                                    String.Format(CultureInfo.InvariantCulture, "{0},{1}", net.Longitude, net.Latitude))))));
            }
            var resultSet = new XElement("HostipLookupResultSet",
                new XAttribute("version", "1.0.1"),
                new XAttribute(XNamespace.Xmlns + "gml", Gml),
                new XAttribute(XNamespace.Xmlns + "xsi", Xsi),
                new XAttribute(Xsi + "noNamespaceSchemaLocation", "http://www.hostip.info/api/hostip-1.0.1.xsd"),
                new XElement(Gml + "description", "This is the Hostip Lookup Service"),
                new XElement(Gml + "name", "hostip"),
                new XElement(Gml + "boundedBy", new XElement(Gml + "Null", "inapplicable")),
                new XElement(Gml + "featureMember", hostip));
            return "<?xml version=\"1.0\" encoding=\"ISO-8859-1\" ?>\n" + resultSet + "\n";
        }
    }
}
