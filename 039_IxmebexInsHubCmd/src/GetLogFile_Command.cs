using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Asks for the names of one port's log files (GTLG); the reply is a GetLogFile element.
    /// </summary>
    public class GetLogFile_Command : InsHub_Command
    {
        private readonly ushort m_nId;

        public GetLogFile_Command(Connection c, ushort nId) : base(c)
        {
            m_nId = nId;
            m_cmdId = CommandMnemonics.GetLogFile;
        }

        public override string CreateCommand()
        {
            return "GTLG:ID" + m_nId + "\r\n";
        }
    }
}
