/*
 * Aggregates every reply for one hop number of a route. Each AddHop call counts a sent probe and
 * counts a reply only for Received or DestinationUnreachable. It then updates the hop status,
 * finds or creates the HostInfo for the reply's address and updates the hop-wide round-trip
 * statistics. Several addresses can answer at the same hop, so per-address figures live in Hosts,
 * while HostIP, HostName and the AS properties reflect the latest host that had an address. DNS
 * and AS lookups run on background tasks, so those properties can stay empty until the lookups
 * finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENSAVIK.Foundation.Definitions;
using System.Threading.Tasks;

namespace RENSAVIK.Model
{
    public class NodeInfo : INodeInfo
    {
        // Источник объекта для разрешения DNS запросов.
        private readonly IDNSResolver _dnsResolver;

        // Источник объекта для разрешения Autonomous System сведения.
        private readonly IASResolver _asResolver;

        /// <summary>
        /// This host backs HostIP, HostName, ASNumber and ASName; it stays null until a reply with
        /// an address arrives.
        /// </summary>
        private IHostInfo _lastHost;
        private readonly List<IHostInfo> _hosts;

        public NodeInfo(int hopNumber, IDNSResolver dnsResolver, IASResolver asResolver)
        {
            Hop = hopNumber;
            _hosts = new List<IHostInfo>();
            _dnsResolver = dnsResolver;
            _asResolver = asResolver;
            // Starting at zero lets CalculateStdDeviation run on the first counted reply.
            StandardDeviationRtt = 0;
        }

        public int Hop { get; private set; }
        
        public System.Net.IPAddress HostIP
        {
            get
            {
                return (_lastHost == null) ? null : _lastHost.IP;
            }
        }
        
        public String HostName
        {
            get
            {
                return (_lastHost == null) ? String.Empty : _lastHost.HostName;
            }
        }
        
        public Nullable<uint> ASNumber
        {
            get
            {
                return (_lastHost == null || _lastHost.ASInfo == null) ? null : _lastHost.ASInfo.Number;
            }
        }
        
        public String ASName
        {
            get
            {
                return (_lastHost == null || _lastHost.ASInfo == null) ? String.Empty : _lastHost.ASInfo.Name;
            }
        }

        public Nullable<int> PacketsSent { get; private set; }
        public Nullable<int> PacketsReceived { get; private set; }
        public Nullable<double> AverageRtt { get; private set; }
        public Nullable<double> BestRtt { get; private set; }
        public Nullable<double> WorstRtt { get; private set; }
        public Nullable<double> LastRtt { get; private set; }
        public Nullable<double> StandardDeviationRtt { get; private set; }
        
        public List<IHostInfo> Hosts
        {
            get { return _hosts; }
        }

        public void AddHop(TraceHop hop)
        {
            int n = 0;

            // Обрабатываем счетчик посланных пакетов.
            if (PacketsSent != null)
            {
                n = PacketsSent.Value;
                PacketsSent = ++n;
            }
            else
            {
                PacketsSent = 1;
            }

            // Обрабатываем счетчик полученных пакетов.
            if (hop.Status == PingStatus.Received || hop.Status == PingStatus.DestinationUnreachable)
            {
                // Учитываем только хосты, которым удалось отправить 
                // пакеты или сообщить о недоступности.
                if (PacketsReceived != null)
                {
                    n = PacketsReceived.Value;
                    PacketsReceived = ++n;
                }
                else
                {
                    PacketsReceived = 1;
                }
            }

            // The only skipped case is a Timeout arriving while the status is
            // DestinationUnreachable, so a later timeout does not replace an unreachable report.
            if (PingStatusResult != PingStatus.DestinationUnreachable || hop.Status != PingStatus.Timeout)
            {
                // Статус узла маршрута.
                PingStatusResult = hop.Status;
            }
            
            //  Определяем сведения о хосте.
            DefineHostInfo(hop);
          
            // Обновляем статистику узла маршрута.
            UpdateStatistics(hop);
        }
        
        public PingStatus PingStatusResult { get; private set; }

        private void DefineHostInfo(TraceHop hop)
        {
            System.Net.IPAddress ipAddress = hop.HostIP;
            // Replies without an address all share one HostInfo entry; the others are matched by
            // address equality.
            IHostInfo hostInfo = _hosts.FirstOrDefault(p => (p.IP == null && ipAddress == null) ||
                                                              (p.IP != null && p.IP.Equals(ipAddress)));
            
            if (hostInfo == null)
            {
                // A new HostInfo counts this reply in its own constructor, so Update is called
                // only for existing hosts; the two lookups then fill HostName and ASInfo on other
                // threads whenever they complete.
                hostInfo = new HostInfo(hop);
                Task.Factory.StartNew(() => hostInfo.HostName = _dnsResolver.ResolveDns(ipAddress));
                Task.Factory.StartNew(() => hostInfo.ASInfo = _asResolver.ResolveASInfo(ipAddress));
                _hosts.Add(hostInfo);
            }
            else
            {
                hostInfo.Update(hop);
            }

            // Skipping null addresses keeps the last responding host displayed when a reply
            // carries no address.
            if (ipAddress != null)
            {
                _lastHost = hostInfo;
            }
        }
        
        private void UpdateStatistics(TraceHop hop)
        {
            // Учитываем только достигнутые хосты.   
            if (PingStatusResult == PingStatus.Received || hop.Status == PingStatus.DestinationUnreachable)
            {
                AverageRtt = GetAverage(hop);

                double best = !BestRtt.HasValue ? double.MaxValue : BestRtt.Value;
                double worst = !WorstRtt.HasValue ? double.MinValue : WorstRtt.Value;

                if (best > hop.RoundtripTime)
                    BestRtt = hop.RoundtripTime;

                if (worst < hop.RoundtripTime)
                    WorstRtt = hop.RoundtripTime;

                LastRtt = hop.RoundtripTime;

                UpdateStandardDeviation();
            }
        }
        
        private double GetAverage(TraceHop hop)
        {
            // The first-sample test uses PacketsSent. After earlier timeouts, sent 3 and received
            // 1 give a mean of 0 weighted by zero, so the result is just this RTT. With received
            // 2, a prior mean of 10 and an RTT of 20, the result is (10+20)/2 = 15.
            if (PacketsSent > 1 && PacketsReceived != null)
            {
                double mean = AverageRtt == null ? 0.0 : AverageRtt.Value;
                return ((mean * (PacketsReceived.Value - 1) + hop.RoundtripTime) / PacketsReceived.Value);
            }
            else
            {
                return hop.RoundtripTime;
            }
        }

        private void UpdateStandardDeviation()
        {
            double value = CalculateStdDeviation();

            // A result of -1 marks missing inputs and leaves the previous deviation in place.
            if (value >= 0)
                StandardDeviationRtt = value;
        }

        private double CalculateStdDeviation()
        {
            double result = -1;
            if (PacketsReceived != null && LastRtt != null && AverageRtt != null && StandardDeviationRtt != null)
            {
                int n = PacketsReceived.Value - 1;
                double variance = (n * Math.Pow(StandardDeviationRtt.Value, 2) + Math.Pow(LastRtt.Value - AverageRtt.Value, 2) * (n + 1) / Math.Max(n, 1)) / (n + 1);
                result = Math.Sqrt(variance);
            }

            return result;
        }
    }
}
