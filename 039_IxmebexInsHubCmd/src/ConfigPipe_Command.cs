using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Sends CFPP with the changed pipe fields; the hub answers with its configuration.
    /// </summary>
    public class ConfigPipe_Command : InsHub_Command
    {
        private readonly CfgParamsBase m_params;

        public ConfigPipe_Command(Connection c, CfgParamsBase p) : base(c)
        {
            m_params = p;
            m_cmdId = CommandMnemonics.ConfigPipe;
        }

        public override string CreateCommand()
        {
            return m_params == null ? string.Empty : "CFPP:" + m_params.GetParams() + "\r\n";
        }
    }
}
