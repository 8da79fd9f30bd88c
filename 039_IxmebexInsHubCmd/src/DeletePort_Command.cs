using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Deletes a port and its pipes (DLPT); the reply is the new configuration.
    /// </summary>
    public class DeletePort_Command : InsHub_Command
    {
        private readonly ushort m_nId;

        public DeletePort_Command(Connection c, ushort nId) : base(c)
        {
            m_nId = nId;
            m_cmdId = CommandMnemonics.DeletePort;
        }

        public override string CreateCommand()
        {
            return "DLPT:ID" + m_nId + "\r\n";
        }
    }
}
