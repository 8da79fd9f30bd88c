using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Sends CFFI:ID&lt;id&gt;,CF &lt;filter&gt;, (the hub reads the filter up to the last comma).
    /// </summary>
    public class CfgPortFilter_Command : InsHub_Command
    {
        private readonly PortFilterCfg m_params;

        public CfgPortFilter_Command(Connection c, PortFilterCfg p) : base(c)
        {
            m_params = p;
            m_cmdId = CommandMnemonics.CfgPortFilter;
        }

        public override string CreateCommand()
        {
            if (m_params == null)
                return string.Empty;
            return "CFFI:ID" + m_params.m_nId + ",CF " + m_params.m_sFilter + ",\r\n";
        }
    }
}
