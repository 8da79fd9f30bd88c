/*
 * Handles LDCF. The constructor captures an optional file name after FL. Execute passes that name
 * with '.xml' appended to the manager's LoadCfg. The reply is empty on success, or a fixed XML
 * error.
 */
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    public class LDCF_Command : HubParser_Command
    {
        public string m_sFile = "";

        public LDCF_Command(IManager m, string sParams): base(m)
        {
            // The File group may be empty, so a bare 'FL' decodes as valid and Execute then passes
            // just '.xml'.
            ConfigureDecoder(@"[ ]*FL[ ]*?(?<File>[A-Za-z0-9_]*)[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            // m_sFile is overwritten with LoadCfg's return value, which does not appear in the
            // reply.
            m_sFile = m_manager.LoadCfg(m_sFile + ".xml");
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? "" : "<ErrorString Error=\"Failed - LDCF:FL file\" />";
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
