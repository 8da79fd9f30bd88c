/*
 * Handles SVCN. The constructor captures a file name after FL, and Execute asks the manager to
 * save the configuration under that name. The reply is empty on success, or a fixed XML error.
 */
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class SVCN_Command : HubParser_Command
    {
        public string m_sFile = "";

        public SVCN_Command(IManager m, string sParams): base(m)
        {
            // The name must start with a letter or digit and may then contain underscores and
            // spaces. The greedy name class takes trailing spaces, so 'FL my cfg ' captures 'my
            // cfg '.
            ConfigureDecoder(@"[ ]*FL[ ]*?(?<File>[sA-Za-z0-9][sA-Za-z0-9_ ]*)[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            // The manager's return value replaces m_sFile and does not appear in the reply.
            m_sFile = m_manager.SaveCfg(m_sFile);
            return true;
        }

        override public string CreateReply()
        {
            return !IsValid()? "<ErrorString Error=\"Failed - SVCN:FL&lt;file&gt;\" />" : "";
        }

        override public bool DecodeCmd(string sParams)
        {
            if(!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);
            m_sFile = m.Groups["File"].Value;
            return true;
        }
    }
}
