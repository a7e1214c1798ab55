namespace RENSAVIK.UI.Foundation.Definitions
{
    /// <summary>
    /// Columns of the hops grid (one per ColumnIDHelper header).
    /// The other names the callers use for the same column are aliases; settings keep the number.
    /// </summary>
    public enum ColumnID
    {
        Hop,
        HostName,
        HostIP,
        Lost,
        LossPercent,
        Received,
        ReceiptPercent,
        Sent,
        Last,
        Best,
        Worst,
        Average,
        StdDev,
        ASNumber,
        ASName,

        Host = HostName,
        Hostname = HostName,
        IPAddress = HostIP,
        LostPercent = LossPercent,
        Recv = Received,
        RecvPercent = ReceiptPercent,
        ASN = ASNumber,
        LastLatency = Last,
        AverageLatency = Average,
        MinimumLatency = Best,
        MaximumLatency = Worst
    }
}
