using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Asks for the licence key state (GTDD); the hub answers with a GTDD element.
    /// </summary>
    public class GTDD_Command : InsHub_Command
    {
        public GTDD_Command(Connection c) : base(c)
        {
            m_cmdId = CommandMnemonics.GetDongleInfo;
        }

        public override string CreateCommand()
        {
            return "GTDD:\r\n";
        }
    }
}
