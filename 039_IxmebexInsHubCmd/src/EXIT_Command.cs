using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Tells the hub to stop (EXIT); the hub sends no reply.
    /// </summary>
    public class EXIT_Command : InsHub_Command
    {
        public EXIT_Command(Connection c) : base(c)
        {
            m_cmdId = CommandMnemonics.Exit;
        }

        public override string CreateCommand()
        {
            return "EXIT:\r\n";
        }
    }
}
