using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Deletes a pipe (DLPP); the reply is a DeletePipe element.
    /// </summary>
    public class DeletePipe_Command : InsHub_Command
    {
        private readonly ushort m_nId;

        public DeletePipe_Command(Connection c, ushort nId) : base(c)
        {
            m_nId = nId;
            m_cmdId = CommandMnemonics.DeletePipe;
        }

        public override string CreateCommand()
        {
            return "DLPP:ID" + m_nId + "\r\n";
        }
    }
}
