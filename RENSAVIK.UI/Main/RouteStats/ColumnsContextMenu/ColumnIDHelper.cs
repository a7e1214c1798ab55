using RENSAVIK.UI.Foundation.Definitions;
using RENSAVIK.UI.Properties;

namespace RENSAVIK.UI.Main.RouteStats.ColumnsContextMenu
{
    /// <summary>
    /// Helper class for ColumnID converting.
    /// </summary>
    internal static class ColumnIDHelper
    {
        /// <summary>
        /// Hop (n) header.
        /// </summary>
        public static readonly string HopHeader = Resources.ColumnIDHelperHopHeader;

        /// <summary>
        /// Hostname header.
        /// </summary>
        public static readonly string HostNameHeader = Resources.ColumnIDHelperHostNameHeader;

        /// <summary>
        /// Host IP header.
        /// </summary>
        public static readonly string HostIPHeader = Resources.ColumnIDHelperHostIPHeader;

        /// <summary>
        /// Lost/sent/total amount of pings/traces.
        /// </summary>
        public static readonly string LostHeader = Resources.ColumnIDHelperLostHeader;

        /// <summary>
        /// Loss percent header.
        /// </summary>
        public static readonly string LossPercentHeader = Resources.ColumnIDHelperLossPercentHeader;

        /// <summary>
        /// Received/total amount of pings/traces.
        /// </summary>
        public static readonly string ReceivedHeader = Resources.ColumnIDHelperReceivedHeader;

        /// <summary>
        /// Receipt percent header.
        /// </summary>
        public static readonly string ReceiptPercentHeader = Resources.ColumnIDHelperReceiptPercentHeader;

        /// <summary>
        /// Sent/total amount of pings/traces.
        /// </summary>
        public static readonly string SentHeader = Resources.ColumnIDHelperSentHeader;

        /// <summary>
        /// Last hop time header.
        /// </summary>
        public static readonly string LastHeader = Resources.ColumnIDHelperLastHeader;

        /// <summary>
        /// Best hop time header.
        /// </summary>
        public static readonly string BestHeader = Resources.ColumnIDHelperBestHeader;

        /// <summary>
        /// Worst hop time header.
        /// </summary>
        public static readonly string WorstHeader = Resources.ColumnIDHelperWorstHeader;

        /// <summary>
        /// Average hop time header.
        /// </summary>
        public static readonly string AverageHeader = Resources.ColumnIDHelperAverageHeader;

        /// <summary>
        /// Std deviation of hop time header.
        /// </summary>
        public static readonly string StdDevHeader = Resources.ColumnIDHelperStdDevHeader;

        /// <summary>
        /// AS number of hop header.
        /// </summary>
        public static readonly string ASNumberHeader = Resources.ColumnIDHelperASNumberHeader;
       
        /// <summary>
        /// AS name of hop header.
        /// </summary>
        public static readonly string ASNameHeader = Resources.ColumnIDHelperASNameHeader;

        /// <summary>
        /// Maps a column to its localized header text. The headers are read from Resources once,
        /// when this class is first used, so later changes to Resources.Culture or the UI culture
        /// do not change the text returned here. A header is null if its resource key is absent
        /// from the resource set.
        /// </summary>
        public static string GetHeaderById(ColumnID columnId)
        {
            switch (columnId)
            {
                // Every member of ColumnID that can appear as a column needs its own case here,
                // matched by a header field above and a resource string.
                case ColumnID.Hop:
                    return HopHeader;
                case ColumnID.HostName:
                    return HostNameHeader;
                case ColumnID.HostIP:
                    return HostIPHeader;
                case ColumnID.Lost:
                    return LostHeader;
                case ColumnID.LossPercent:
                    return LossPercentHeader;
                case ColumnID.Received:
                    return ReceivedHeader;
                case ColumnID.ReceiptPercent:
                    return ReceiptPercentHeader;
                case ColumnID.Sent:
                    return SentHeader;
                case ColumnID.Last:
                    return LastHeader;
                case ColumnID.Best:
                    return BestHeader;
                case ColumnID.Worst:
                    return WorstHeader;
                case ColumnID.Average:
                    return AverageHeader;
                case ColumnID.StdDev:
                    return StdDevHeader;
                case ColumnID.ASNumber:
                    return ASNumberHeader;
                case ColumnID.ASName:
                    return ASNameHeader;
                default:
                    // Any other value, including an integer cast to ColumnID that names no member,
                    // throws rather than yielding an empty header.
                    throw new System.ArgumentOutOfRangeException("columnId");
            }
        }
    }
}
