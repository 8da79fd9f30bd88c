using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Connects a port (CNPT); the reply is its PortStatus.
    /// </summary>
    public class ConnectPort_Command : InsHub_Command
    {
        private readonly ushort m_nId;

        public ConnectPort_Command(Connection c, ushort nId) : base(c)
        {
            m_nId = nId;
            m_cmdId = CommandMnemonics.ConnectPort;
        }

        public override string CreateCommand()
        {
            return "CNPT:ID" + m_nId + "\r\n";
        }
    }
}
