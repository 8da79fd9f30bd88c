using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Disables a pipe (DSPP); the reply is the pipe's configuration.
    /// </summary>
    public class DisablePipe_Command : InsHub_Command
    {
        private readonly ushort m_nId;

        public DisablePipe_Command(Connection c, ushort nId) : base(c)
        {
            m_nId = nId;
            m_cmdId = CommandMnemonics.DisablePipe;
        }

        public override string CreateCommand()
        {
            return "DSPP:ID" + m_nId + "\r\n";
        }
    }
}
