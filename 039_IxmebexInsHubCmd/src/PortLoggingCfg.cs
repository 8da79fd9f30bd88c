namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// One port's log settings for CFPL: flags (FG, a number), period (PD) and file suffix (SF). At
    /// least one of them must be given.
    /// </summary>
    public class PortLoggingCfg
    {
        public ushort m_nId;
        public string m_sFlags = "";
        public string m_sPeriod = "";
        public string m_sSuffix = "";
    }
}
