namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Тип динамического TCP пинга
    /// </summary>
    public enum TcpPingType
    {
        /// <summary>
        /// Probe with the SYN flag set.
        /// </summary>
        Syn,

        /// <summary>
        /// Probe with the FIN flag set.
        /// </summary>
        Fin
    }
}
