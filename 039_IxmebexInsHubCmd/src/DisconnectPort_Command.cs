using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Disconnects a port (DSPT); the reply is its PortStatus.
    /// </summary>
    public class DisconnectPort_Command : InsHub_Command
    {
        private readonly ushort m_nId;

        public DisconnectPort_Command(Connection c, ushort nId) : base(c)
        {
            m_nId = nId;
            m_cmdId = CommandMnemonics.DISCONNECT;
        }

        public override string CreateCommand()
        {
            return "DSPT:ID" + m_nId + "\r\n";
        }
    }
}
