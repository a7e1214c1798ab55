using System.Net;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Describes one address seen at a hop: its IP, name and AS data. It also holds nullable
    /// round-trip statistics, which Update takes a TraceHop to maintain.
    /// </summary>
    public interface IHostInfo
    {
        IPAddress IP { get; }

        string HostName { get; set; }

        bool IsFinal { get; }

        ASInformation ASInfo { get; set; }

        int? PacketsReceived { get; }

        double? AverageRtt { get; }

        double? BestRtt { get; }

        double? WorstRtt { get; }

        double? LastRtt { get; }

        double? StandardDeviationRtt { get; }

        void Update(TraceHop hop);
    }
}
