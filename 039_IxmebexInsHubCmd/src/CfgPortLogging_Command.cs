/*
 * Builds the CFPL line for one port's logging from a PortLoggingCfg, adding only the fields that
 * are non-empty and ending with CRLF; with no settings object the command text is empty.
 */
using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Sends CFPL:ID&lt;id&gt;,FG n,PD n,SF name for one port's logging.
    /// </summary>
    public class CfgPortLogging_Command : InsHub_Command
    {
        private readonly PortLoggingCfg m_params;

        public CfgPortLogging_Command(Connection c, PortLoggingCfg p) : base(c)
        {
            m_params = p;
            m_cmdId = CommandMnemonics.CfgPortLogging;
        }

        public override string CreateCommand()
        {
            if (m_params == null)
                return string.Empty;
            var sCmd = "CFPL:ID" + m_params.m_nId + ",";
            if (!string.IsNullOrEmpty(m_params.m_sFlags))
                sCmd += "FG " + m_params.m_sFlags + ",";
            if (!string.IsNullOrEmpty(m_params.m_sPeriod))
                sCmd += "PD " + m_params.m_sPeriod + ",";
            if (!string.IsNullOrEmpty(m_params.m_sSuffix))
                sCmd += "SF " + m_params.m_sSuffix + ",";
            // Each field ends with a comma, so trimming removes the trailing one: id 3, flags "1",
            // suffix "a" build "CFPL:ID3,FG 1,SF a," and send "CFPL:ID3,FG 1,SF a"; with every
            // field empty only "CFPL:ID3" goes out.
            return sCmd.TrimEnd(',') + "\r\n";
        }
    }
}
