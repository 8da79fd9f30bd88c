/*
 * Handles GTPT. The constructor pulls a port name from the NM token, Execute asks the manager for
 * that port by name, and CreateReply returns the manager's text or a fixed XML error.
 */
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class GTPT_Command : HubParser_Command
    {
        public string m_sName = "";
        public string m_sRet = "";

        public GTPT_Command(IManager m, string sParams): base(m)
        {
            // The name is letters, digits and underscores only. 'NM COM 1' stops at the space and
            // captures just 'COM'.
            ConfigureDecoder(@"[ ]*NM[ ]*?(?<Name>[A-Za-z0-9_]+)[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            m_sRet = m_manager.GetPort(m_sName);
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : "<ErrorString Error=\"Failed - GTPT:NM PortName\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            if(!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);
            // No empty check is needed, because the pattern only matches when Name has at least
            // one character.
            m_sName = m.Groups["Name"].Value;
            return true;
        }
    }
}
