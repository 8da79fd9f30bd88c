using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Sends CFPT with the changed port fields; the hub answers with the port's configuration.
    /// </summary>
    public class ConfigPort_Command : InsHub_Command
    {
        private readonly CfgParamsBase m_params;

        public ConfigPort_Command(Connection c, CfgParamsBase p) : base(c)
        {
            m_params = p;
            m_cmdId = CommandMnemonics.ConfigPort;
        }

        public override string CreateCommand()
        {
            return m_params == null ? string.Empty : "CFPT:" + m_params.GetParams() + "\r\n";
        }
    }
}
