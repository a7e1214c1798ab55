using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.ComponentSettings;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.Infrastructure;
using Xunit;

namespace RENSAVIK.Tests
{
    /// <summary>ConfigurationManager keeps its file in the current directory: these tests move it to a temporary folder.</summary>
    [CollectionDefinition("CurrentDirectory", DisableParallelization = true)]
    public class CurrentDirectoryCollection { }

    [Collection("CurrentDirectory")]
    public class SettingsTests : IDisposable
    {
        private readonly string _oldDirectory = Directory.GetCurrentDirectory();
        private readonly string _folder = Directory.CreateTempSubdirectory("rensavik").FullName;

        public SettingsTests()
        {
            Directory.SetCurrentDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(_oldDirectory);
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SavedSettingsAreReadBackFromTheFile()
        {
            var manager = new ConfigurationManager(new FileSystemWrapper());
            var changed = new List<string>();
            manager.ConfigurationChanged += (s, typeName) => changed.Add(typeName);

            manager.SetConfiguration(new ASResolverSettings { SourceType = WhoisSource.TeamCymru });
            var history = new TraceHostsHistorySettings();
            history.RecentHosts.Add("target.rensavik.test");
            history.RecentHosts.Add("203.0.113.2");
            manager.SetConfiguration(history);

            Assert.Equal(new[] { "ASResolverSettings", "TraceHostsHistorySettings" }, changed);
            var reread = new ConfigurationManager(new FileSystemWrapper());
            Assert.Equal(WhoisSource.TeamCymru, reread.GetConfiguration<ASResolverSettings>().SourceType);
            Assert.Equal(new[] { "target.rensavik.test", "203.0.113.2" }, reread.GetConfiguration<TraceHostsHistorySettings>().RecentHosts);
        }

        [Fact]
        public void MissingOrCorruptFileGivesDefaults()
        {
            var missing = new ConfigurationManager(new FileSystemWrapper());
            Assert.True(missing.GetConfiguration<ASResolverSettings>().IsDefault);
            Assert.Empty(missing.GetConfiguration<TraceHostsHistorySettings>().RecentHosts);

            File.WriteAllText(ConfigurationManager.FileName, "<RENSAVIKSettings><broken");
            var corrupt = new ConfigurationManager(new FileSystemWrapper());
            Assert.True(corrupt.GetConfiguration<ASResolverSettings>().IsDefault);
            Assert.True(corrupt.GetConfiguration<TraceHostsHistorySettings>().IsDefault);
        }

        [Fact]
        public void SecondSaveReplacesTheFirst()
        {
            var manager = new ConfigurationManager(new FileSystemWrapper());
            manager.SetConfiguration(new ASResolverSettings { SourceType = WhoisSource.RIPENCC });
            manager.SetConfiguration(new ASResolverSettings { SourceType = WhoisSource.TeamCymru });

            var reread = new ConfigurationManager(new FileSystemWrapper());
            Assert.Equal(WhoisSource.TeamCymru, reread.GetConfiguration<ASResolverSettings>().SourceType);
            Assert.Single(reread.GetConfiguration("ASResolverSettings").Parent.Elements());
        }

        [Theory]
        [InlineData("9.255.255.255", true)]
        [InlineData("10.0.0.0", false)]
        [InlineData("10.255.255.255", false)]
        [InlineData("11.0.0.0", true)]
        [InlineData("172.15.255.255", true)]
        [InlineData("172.16.0.0", false)]
        [InlineData("172.31.255.255", false)]
        [InlineData("172.32.0.0", true)]
        [InlineData("192.167.255.255", true)]
        [InlineData("192.168.0.0", false)]
        [InlineData("192.168.255.255", false)]
        [InlineData("192.169.0.0", true)]
        public void IsPublicAtTheEdgesOfThePrivateRanges(string address, bool isPublic)
        {
            Assert.Equal(isPublic, IPAddress.Parse(address).IsPublic());
        }
    }
}
