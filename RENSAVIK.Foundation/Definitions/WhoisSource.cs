namespace RENSAVIK.Foundation.Definitions
{
    public enum WhoisSource
    {
        PrefixWhois,
        RIPENCC,
        TeamCymru,

        Prefix = PrefixWhois,
        Ripe = RIPENCC,
        ripencc = RIPENCC,
        cymru = TeamCymru
    }
}
