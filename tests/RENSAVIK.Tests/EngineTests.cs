using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using RENSAVIK.Engine;
using RENSAVIK.Engine.Receivers;
using RENSAVIK.Engine.WinPcapHelpers;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.Logging;
using SharpPcap;
using SharpPcap.LibPcap;
using Xunit;

namespace RENSAVIK.Tests
{
    /// <summary>Traces on the test hosts (tests/net/hosts.sh); run inside rv-client as root.</summary>
    public class EngineTests : IDisposable
    {
        private readonly ITraceSession _session = new SessionsFactory().CreateSession();
        private readonly List<SessionStatus> _statuses = new List<SessionStatus>();
        private readonly ManualResetEventSlim _stopped = new ManualResetEventSlim();

        // SharpPcap captures on a thread-pool worker it holds for good; on a small machine the pool
        // would otherwise start it (and the first capture) only after its ~0.5 s starvation delay.
        static EngineTests()
        {
            ThreadPool.SetMinThreads(Environment.ProcessorCount + 8, Environment.ProcessorCount + 8);
        }

        public EngineTests()
        {
            _session.SessionStatusChanged += (s, e) =>
            {
                _statuses.Add(_session.Status);
                if (_session.Status == SessionStatus.Stop) _stopped.Set();
            };
        }

        // As ApplicationModel does once every session has stopped.
        public void Dispose()
        {
            _session.Stop();
            ReceiverFactory.Instance.StopAllReceivers();
        }

        private static SessionSettings Settings(EnumPingerType pingerType, string target = "203.0.113.2")
        {
            return new SessionSettings { TargetHost = target, PingerType = pingerType, MaxTtl = 5, PingsPerTtl = 1 };
        }

        private List<ITracert> Run(SessionSettings settings, ILogger logger)
        {
            _session.Start(settings, logger);
            Assert.True(_stopped.Wait(TimeSpan.FromSeconds(30)), "the session did not stop");
            return _session.GetTraces();
        }

        [Theory]
        [InlineData(EnumPingerType.IcmpPinger, Constants.UI.DefaultTcpPingType)]
        [InlineData(EnumPingerType.TcpPinger, TcpPingType.Syn)]
        [InlineData(EnumPingerType.TcpPinger, TcpPingType.Fin)]
        [InlineData(EnumPingerType.UdpPinger, Constants.UI.DefaultTcpPingType)]
        public void TraceShowsBothRoutersAndEndsAtTheTarget(EnumPingerType pingerType, TcpPingType tcpPingType)
        {
            var settings = Settings(pingerType);
            settings.TcpPingerType = tcpPingType;
            settings.PingsPerTtl = 2;
            var logger = new Logger();

            var trace = Assert.Single(Run(settings, logger));

            Assert.True(trace.IsCompleted);
            Assert.True(trace.DoesTargetPointReached);
            var hops = trace.HopsList;
            Assert.Equal(new[] { 1, 1, 2, 2, 3, 3 }, hops.Select(h => h.Number));
            Assert.Equal(new[] { "198.51.100.1", "198.51.100.1", "192.0.2.2", "192.0.2.2", "203.0.113.2", "203.0.113.2" },
                hops.Select(h => h.HostIP.ToString()));
            Assert.Equal(new[] { false, false, false, false, true, true }, hops.Select(h => h.IsFinal));
            Assert.All(hops, h => Assert.True(h.Status == PingStatus.Received || h.Status == PingStatus.DestinationUnreachable, h.Status.ToString()));
            // one "sent" line a ping; TCP and UDP name the interface they leave from
            Assert.Equal(hops.Count, logger.Messages.Count);
            if (pingerType != EnumPingerType.IcmpPinger)
                Assert.All(logger.Messages, m => Assert.Contains("198.51.100.2", m.Message));
            Assert.Equal(new[] { SessionStatus.Run, SessionStatus.Stop }, _statuses);
        }

        [Theory]
        [InlineData(EnumPingerType.IcmpPinger)]
        [InlineData(EnumPingerType.UdpPinger)]
        public void TraceToASilentDestinationTimesOutUpToMaxTtl(EnumPingerType pingerType)
        {
            var settings = Settings(pingerType, "203.0.113.200");
            settings.MaxTtl = 4;
            settings.Timeout = 300;

            var trace = Assert.Single(Run(settings, new Logger()));

            Assert.True(trace.IsCompleted);
            Assert.False(trace.DoesTargetPointReached);
            Assert.Equal(new[] { "198.51.100.1", "192.0.2.2", null, null }, trace.HopsList.Select(h => h.HostIP?.ToString()));
            Assert.Equal(new[] { PingStatus.Timeout, PingStatus.Timeout }, trace.HopsList.Skip(2).Select(h => h.Status));
        }

        // The one trace to 203.0.113.64/26 (the kernel's unreachable answers are rate-limited per source).
        [Fact]
        public void TraceEndsAtARouterAnsweringDestinationUnreachable()
        {
            var settings = Settings(EnumPingerType.TcpPinger, "203.0.113.70");
            settings.TcpPingerType = TcpPingType.Syn;

            var trace = Assert.Single(Run(settings, new Logger()));

            Assert.False(trace.DoesTargetPointReached);
            Assert.Equal(new[] { "198.51.100.1", "192.0.2.2" }, trace.HopsList.Select(h => h.HostIP?.ToString()));
            Assert.Equal(PingStatus.DestinationUnreachable, trace.HopsList[1].Status);
        }

        [Fact]
        public void TimedSessionRepeatsTracesUntilTraceTimeThenStops()
        {
            var settings = Settings(EnumPingerType.IcmpPinger);
            settings.Type = SessionType.Timed;
            settings.TraceTime = TimeSpan.FromSeconds(1);
            var watch = Stopwatch.StartNew();

            var traces = Run(settings, new Logger());

            Assert.True(watch.Elapsed >= settings.TraceTime);
            Assert.True(traces.Count > 1);
            Assert.All(traces, t => Assert.True(t.DoesTargetPointReached));
            Assert.Equal(new[] { SessionStatus.Run, SessionStatus.Stop }, _statuses);
        }

        [Fact]
        public void ContinuousSessionRunsUntilStopped()
        {
            var settings = Settings(EnumPingerType.IcmpPinger);
            settings.Type = SessionType.Continuous;

            _session.Start(settings, new Logger());
            Assert.False(_stopped.Wait(TimeSpan.FromSeconds(1)));
            Assert.Equal(SessionStatus.Run, _session.Status);
            _session.Stop();

            Assert.True(_stopped.Wait(TimeSpan.FromSeconds(5)));
            Assert.True(_session.GetTraces().Count > 1);
            Assert.Equal(new[] { SessionStatus.Run, SessionStatus.Stop }, _statuses);
        }

        // Started again while the stopped run still waits for a ping: only the new run traces, and it alone ends the session.
        [Fact]
        public void SessionStartedAgainBeforeTheStoppedRunEndedRunsOnlyTheNewRun()
        {
            var continuous = Settings(EnumPingerType.IcmpPinger, "203.0.113.200");
            continuous.Type = SessionType.Continuous;
            _session.Start(continuous, new Logger());
            Assert.True(SpinWait.SpinUntil(() => _session.GetTraces().Any(t => t.HopsList.Count == 2), TimeSpan.FromSeconds(5)));

            _session.Stop();
            _session.Start(Settings(EnumPingerType.IcmpPinger), new Logger());
            Assert.True(_stopped.Wait(TimeSpan.FromSeconds(30)), "the session did not stop");
            Thread.Sleep(continuous.Timeout + 500);

            var trace = Assert.Single(_session.GetTraces());
            Assert.True(trace.DoesTargetPointReached);
            Assert.Equal(new[] { SessionStatus.Run, SessionStatus.Run, SessionStatus.Stop }, _statuses);
        }

        // The device lookup opens each device it passes over and closes it again, but not one that someone else opened.
        [Fact]
        public void DeviceLookupLeavesADeviceOpenedElsewhereOpen()
        {
            var device = LibPcapLiveDeviceList.Instance.First(d => d.Name == "lo");
            device.Open(DeviceModes.None, -1);
            try
            {
                Assert.Null(CaptureDeviceHelper.GetDeviceByMacAddress(PhysicalAddress.Parse("02-00-5E-00-53-01")));
                Assert.True(device.Opened);
            }
            finally
            {
                device.Close();
            }
        }
    }
}
