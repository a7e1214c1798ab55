using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using RENSAVIK.Engine;
using RENSAVIK.Engine.AS;
using RENSAVIK.Engine.GeoCode;
using RENSAVIK.Foundation.ComponentSettings;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.Infrastructure;
using RENSAVIK.Model;
using Xunit;

namespace RENSAVIK.Tests
{
    /// <summary>The model joined to the engine and the resolvers; run inside rv-client with stubs/NetServices started.
    /// ConfigurationManager keeps its file in the current directory, so these run in a temporary folder.</summary>
    [Collection("CurrentDirectory")]
    public class ModelTests : IDisposable
    {
        private static readonly XNamespace Gml = "http://www.opengis.net/gml";
        private static readonly IPAddress Target = IPAddress.Parse("203.0.113.2");
        private static readonly IPAddress Outside = IPAddress.Parse("100.64.0.1");

        private readonly string _oldDirectory = Directory.GetCurrentDirectory();
        private readonly string _folder = Directory.CreateTempSubdirectory("rensavik").FullName;
        private readonly ConfigurationManager _configurationManager;

        public ModelTests()
        {
            Directory.SetCurrentDirectory(_folder);
            _configurationManager = new ConfigurationManager(new FileSystemWrapper());
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(_oldDirectory);
            Directory.Delete(_folder, true);
        }

        private ASResolver CreateASResolver()
        {
            return new ASResolver(_configurationManager, new WhoisProviderFactory());
        }

        private static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                await Task.Delay(100);
            Assert.True(condition());
        }

        [Fact]
        public async Task IcmpSessionGivesTheNodesOfTheRouteWithNamesASAndStatistics()
        {
            var model = new ApplicationModel(new SessionsFactory(), new DnsResolver(), CreateASResolver());
            var session = model.CreateSession();
            var hops = new ConcurrentQueue<TraceHop>();
            var statuses = new ConcurrentQueue<SessionStatus>();
            session.HopAdded += (s, e) => hops.Enqueue(e.Item);
            session.StatusChanged += (s, e) => statuses.Enqueue(e.Item);
            session.Settings.TargetHost = Target.ToString();
            session.Settings.PingerType = EnumPingerType.IcmpPinger;
            session.Settings.Type = SessionType.Single;
            session.Settings.TraceCount = 1;
            session.Settings.MaxTtl = 5;
            session.Settings.PingsPerTtl = 3;

            session.Start();
            await Until(() => statuses.Contains(SessionStatus.Stop));
            await Until(() => session.Nodes.All(n => !String.IsNullOrEmpty(n.HostName) && n.ASNumber != null));

            Assert.Equal(new[] { SessionStatus.Run, SessionStatus.Stop }, statuses);
            Assert.Equal(new[] { 1, 2, 3 }, session.Nodes.Select(n => n.Hop));
            Assert.Equal(new[] { "198.51.100.1", "192.0.2.2", "203.0.113.2" }, session.Nodes.Select(n => n.HostIP.ToString()));
            Assert.Equal(new[] { "r1.rensavik.test", "r2.rensavik.test", "target.rensavik.test" }, session.Nodes.Select(n => n.HostName));
            Assert.Equal(new uint?[] { 64500, 64501, 64502 }, session.Nodes.Select(n => n.ASNumber));
            Assert.Equal(new[] { "RENSAVIK-CLIENT-NET", "RENSAVIK-TRANSIT-NET", "RENSAVIK-TARGET-NET" }, session.Nodes.Select(n => n.ASName));
            foreach (var node in session.Nodes)
            {
                var sent = hops.Where(h => h.Number == node.Hop).ToList();
                var times = sent.Where(h => h.Status == PingStatus.Received || h.Status == PingStatus.DestinationUnreachable)
                    .Select(h => (double)h.RoundtripTime).ToList();
                var average = times.Average();
                Assert.Equal(3, sent.Count);
                Assert.Equal(sent.Count, node.PacketsSent);
                Assert.Equal(times.Count, node.PacketsReceived);
                Assert.Equal(times.Min(), node.BestRtt);
                Assert.Equal(times.Max(), node.WorstRtt);
                Assert.Equal(average, node.AverageRtt.Value, 6);
                Assert.Equal(Math.Sqrt(times.Average(t => (t - average) * (t - average))), node.StandardDeviationRtt.Value, 6);
            }

            // closing a running session stops it
            session.Settings.Type = SessionType.Continuous;
            session.Start();
            await Until(() => hops.Count > 9);
            model.CloseSession(session);
            await Until(() => statuses.Count == 4);
            Assert.Equal(new[] { SessionStatus.Run, SessionStatus.Stop, SessionStatus.Run, SessionStatus.Stop }, statuses);
            Assert.Empty(model.Sessions);
        }

        [Fact]
        public void ASInformationComesFromTheSavedWhoisSource()
        {
            var resolver = CreateASResolver();
            var expected = new Dictionary<WhoisSource, string>
            {
                { WhoisSource.PrefixWhois, "RENSAVIK-TRANSIT-NET" },
                { WhoisSource.RIPENCC, "RENSAVIK-TRANSIT-NET, SE" },
                { WhoisSource.TeamCymru, "RENSAVIK-TRANSIT-NET, SE" },
            };

            foreach (var source in expected)
            {
                _configurationManager.SetConfiguration(new ASResolverSettings { SourceType = source.Key });
                var info = resolver.ResolveASInfo(IPAddress.Parse("192.0.2.2"));
                Assert.Equal(64501u, info.Number);
                Assert.Equal(source.Value, info.Name);
            }

            // each lookup closes its connection: none is left half-closed (CLOSE_WAIT, 08) to port 43 (002B)
            Assert.DoesNotContain(File.ReadLines("/proc/net/tcp").Concat(File.ReadLines("/proc/net/tcp6")).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)),
                f => f[2].EndsWith(":002B") && f[3] == "08");

            // a hop without an address
            Assert.Same(ASInformation.Empty, resolver.ResolveASInfo(null));
        }

        [Fact]
        public void TargetInformationComesFromTheWhoisAndGeoServices()
        {
            var provider = new WhoisProviderFactory().CreateWhoisProvider(new ASResolverSettings { SourceType = WhoisSource.RIPENCC });
            var geoCode = new GeoCodeWhoisProvider();

            var whois = provider.GetWhoisResponse(Target);
            var hostip = geoCode.ResolveGeoCode(Target).Element(Gml + "featureMember").Element("Hostip");

            Assert.Contains("AS64502", whois);
            Assert.Contains("RENSAVIK-TARGET-NET", whois);
            Assert.Equal("Reykjavik", hostip.Element(Gml + "name").Value);
            Assert.Equal("ICELAND", hostip.Element("countryName").Value);
            Assert.Equal("-21.9426,64.1466", hostip.Descendants(Gml + "coordinates").Single().Value);

            // an address outside the table: no AS, no name, no place
            Assert.Null(provider.ResolveASInfo(Outside).Number);
            Assert.Null(new DnsResolver().ResolveDns(Outside));
            var unknown = geoCode.ResolveGeoCode(Outside).Element(Gml + "featureMember").Element("Hostip");
            Assert.Null(unknown.Element("ipLocation"));
        }
    }

    /// <summary>NodeInfo's rules on hops made here (no network).</summary>
    public class NodeInfoTests
    {
        /// <summary>Resolves nothing: the rules below do not depend on names.</summary>
        private sealed class NoNames : IDNSResolver, IASResolver
        {
            public string ResolveDns(IPAddress ipAddress) { return null; }
            public ASInformation ResolveASInfo(IPAddress ipAddress) { return ASInformation.Empty; }
        }

        private static readonly IPAddress R2 = IPAddress.Parse("192.0.2.2");

        private static NodeInfo Node(params TraceHop[] hops)
        {
            var resolver = new NoNames();
            var node = new NodeInfo(2, resolver, resolver);
            foreach (var hop in hops)
                node.AddHop(hop);
            return node;
        }

        private static TraceHop Reply(IPAddress address, long time)
        {
            return new TraceHop(2, address, time, PingStatus.Received, false);
        }

        private static TraceHop Lost()
        {
            return new TraceHop(2, null, 0, PingStatus.Timeout, false);
        }

        [Fact]
        public void TimedOutPingsCountAsLostAndStayOutOfTheStatistics()
        {
            var node = Node(Reply(R2, 10), Lost(), Reply(R2, 20), Lost(), Reply(R2, 30));

            Assert.Equal(5, node.PacketsSent);
            Assert.Equal(3, node.PacketsReceived);
            Assert.Equal(10, node.BestRtt);
            Assert.Equal(30, node.WorstRtt);
            Assert.Equal(30, node.LastRtt);
            Assert.Equal(20, node.AverageRtt.Value, 6);
            Assert.Equal(Math.Sqrt(200.0 / 3), node.StandardDeviationRtt.Value, 6);
            Assert.Equal(R2, node.HostIP);
            Assert.Equal(PingStatus.Received, node.PingStatusResult);
        }

        [Fact]
        public void HopAnsweringFromTwoAddressesKeepsTwoHosts()
        {
            var other = IPAddress.Parse("192.0.2.3");

            var node = Node(Reply(R2, 10), Reply(other, 30), Reply(R2, 20));

            Assert.Equal(new[] { R2, other }, node.Hosts.Select(h => h.IP));
            Assert.Equal(new int?[] { 2, 1 }, node.Hosts.Select(h => h.PacketsReceived));
            Assert.Equal(new double?[] { 15, 30 }, node.Hosts.Select(h => h.AverageRtt));
            Assert.Equal(new double?[] { 5, 0 }, node.Hosts.Select(h => h.StandardDeviationRtt));
            Assert.Equal(R2, node.HostIP);
            Assert.Equal(3, node.PacketsReceived);
        }
    }
}
