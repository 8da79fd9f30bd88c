using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Asks for one port's status (GTST); the reply is a PortStatus element.
    /// </summary>
    public class GTST_Command : InsHub_Command
    {
        private readonly ushort m_nId;

        public GTST_Command(Connection c, ushort nId) : base(c)
        {
            m_nId = nId;
            m_cmdId = CommandMnemonics.GetStatus;
        }

        public override string CreateCommand()
        {
            return "GTST:ID" + m_nId + "\r\n";
        }
    }
}
