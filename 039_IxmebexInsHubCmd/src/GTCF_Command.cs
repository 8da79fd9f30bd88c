using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Asks for the whole hub configuration (GTCF); the hub answers with its InsHub document.
    /// </summary>
    public class GTCF_Command : InsHub_Command
    {
        public GTCF_Command(Connection c) : base(c)
        {
            m_cmdId = CommandMnemonics.GetConfig;
        }

        public override string CreateCommand()
        {
            return "GTCF:\r\n";
        }
    }
}
