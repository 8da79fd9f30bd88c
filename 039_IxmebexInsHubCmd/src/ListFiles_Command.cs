using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Lists the hub's configuration files (LSFL); the reply is a FileList element.
    /// </summary>
    public class ListFiles_Command : InsHub_Command
    {
        public ListFiles_Command(Connection c) : base(c)
        {
            m_cmdId = CommandMnemonics.ListFiles;
        }

        public override string CreateCommand()
        {
            return "LSFL:\r\n";
        }
    }
}
