namespace RENSAVIK.UI.Foundation.Definitions
{
    /// <summary>
    /// Columns of the hops grid (one per ColumnIDHelper header); settings keep the number.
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
        ASName
    }
}
