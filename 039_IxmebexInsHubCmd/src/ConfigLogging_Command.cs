using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Sends CFLG with the log folder (DR "..."), size (SZ) and period (PD); the hub answers with
    /// its LogSettings.
    /// </summary>
    public class ConfigLogging_Command : InsHub_Command
    {
        private readonly LogCfgParams m_params;

        public ConfigLogging_Command(Connection c, LogCfgParams p) : base(c)
        {
            m_params = p ?? new LogCfgParams();
            m_cmdId = CommandMnemonics.ConfigLogging;
        }

        public override string CreateCommand()
        {
            var sCmd = "CFLG:";
            if (!string.IsNullOrEmpty(m_params.m_sPath))
                sCmd += "DR \"" + m_params.m_sPath + "\",";
            if (!string.IsNullOrEmpty(m_params.m_sSize))
                sCmd += "SZ " + m_params.m_sSize + ",";
            if (!string.IsNullOrEmpty(m_params.m_sPeriod))
                sCmd += "PD " + m_params.m_sPeriod + ",";
            return sCmd.TrimEnd(',') + "\r\n";
        }
    }
}
