using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Flushes the hub's log files (LGFL); the reply lists the files as LogFlush.
    /// </summary>
    public class FlushLogs_Command : InsHub_Command
    {
        public FlushLogs_Command(Connection c) : base(c)
        {
            m_cmdId = CommandMnemonics.FlushLogs;
        }

        public override string CreateCommand()
        {
            return "LGFL:\r\n";
        }
    }
}
