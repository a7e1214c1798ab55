/*
 * Keeps running round-trip statistics for one responding address. The constructor counts the first
 * reply through Update, and each later reply for the same address also goes through Update. Update
 * refreshes the count, the running mean and the best, worst and last times, then recomputes the
 * standard deviation from those new values. Host name and AS data are set from outside.
 */
using System;
using System.Net;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Model
{
    public class HostInfo : IHostInfo
    {
        public HostInfo(TraceHop hop)
        {
            IsFinal = hop.IsFinal;
            IP = hop.HostIP;
            PacketsReceived = 0;
            // Starting at zero rather than null lets CalculateStdDeviation pass its null check on
            // the first reply, which gives a deviation of 0 for one sample.
            StandardDeviationRtt = 0;
            Update(hop);
        }

        public bool IsFinal { get; private set; }

        public ASInformation ASInfo { get; set; }

        public void Update(TraceHop hop)
        {
            PacketsReceived += 1;
            // This must follow the increment, because GetAverage weights the old mean by the count
            // minus one: a mean of 15 over two replies and a new 30 gives (15*2+30)/3 = 20.
            AverageRtt = GetAverage(hop);

            // A missing best or worst starts at the opposite extreme, so the first time replaces
            // both.
            double best = !BestRtt.HasValue ? double.MaxValue : BestRtt.Value;
            double worst = !WorstRtt.HasValue ? double.MinValue : WorstRtt.Value;

            if (best > hop.RoundtripTime)
                BestRtt = hop.RoundtripTime;

            if (worst < hop.RoundtripTime)
                WorstRtt = hop.RoundtripTime;

            LastRtt = hop.RoundtripTime;
            UpdateStandardDeviation();
        }

        public Nullable<int> PacketsReceived { get; private set; }
        public Nullable<double> AverageRtt { get; private set; }
        public Nullable<double> BestRtt { get; private set; }
        public Nullable<double> WorstRtt { get; private set; }
        public Nullable<double> LastRtt { get; private set; }
        public Nullable<double> StandardDeviationRtt { get; private set; }
        public System.Net.IPAddress IP { get; private set; }
        
        public String HostName { get; set; }
        
        private double GetAverage(TraceHop hop)
        {
            if (PacketsReceived != null && PacketsReceived > 1)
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

            if (value >= 0)
                StandardDeviationRtt = value;
        }

        private double CalculateStdDeviation()
        {
            double result = -1;
            if (PacketsReceived != null && LastRtt != null && AverageRtt != null && StandardDeviationRtt != null)
            {
                int n = PacketsReceived.Value - 1;
                // Trace with times 10 then 20: after the first reply n = 0 and the variance is 0;
                // after the second n = 1 and the mean is 15, so variance = (0 + 25*2/1)/2 = 25 and
                // the result is 5.
                double variance = (n * Math.Pow(StandardDeviationRtt.Value, 2) + Math.Pow(LastRtt.Value - AverageRtt.Value, 2) * (n + 1) / Math.Max(n, 1)) / (n + 1);
                result = Math.Sqrt(variance);
            }

            return result;
        }
    }
}
