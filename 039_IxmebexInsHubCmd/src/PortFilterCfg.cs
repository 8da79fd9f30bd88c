namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// One port's telegram filter for CFFI; the filter is the filter settings as XML.
    /// </summary>
    public class PortFilterCfg
    {
        public ushort m_nId;
        public string m_sFilter = "";
    }
}
