namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Hub-wide log settings for CFLG; an empty field is left out, and with all empty the hub only
    /// reports its current settings.
    /// </summary>
    public class LogCfgParams
    {
        public string m_sPath = "";
        public string m_sSize = "";
        public string m_sPeriod = "";
    }
}
