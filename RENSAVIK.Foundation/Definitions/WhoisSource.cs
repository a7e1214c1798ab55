namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Lists the three whois sources that can be chosen by name.
    /// </summary>
    public enum WhoisSource
    {
        PrefixWhois,
        RIPENCC,
        TeamCymru
    }
}
