/*
 * Handles NWPT. The constructor captures a port name, format and type from one comma-separated
 * line. Execute asks the manager to create the port, and CreateReply returns the manager's text or
 * an XML error string.
 */
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class NWPT_Command : HubParser_Command
    {
        public string m_sName = "";
        public string m_sType = "";
        public string m_sFormat = "";
        public string m_sRet = "";

        public NWPT_Command(IManager m, string sParams): base(m)
        {
            // Fields must come in the order NM, FM, TP. The lazy [ ]*? gives way to a name class
            // that allows spaces, so 'NM Port 1 ,FM Ascii,TP Serial' captures ' Port 1 ' with both
            // spaces. Format needs at least one character, while Type may be empty.
            ConfigureDecoder(@"[ ]*NM[ ]*?(?<Name>[A-Za-z0-9_ ]+),[ ]*FM[ ]*?(?<Format>[A-Za-z0-9]+)[ ]*,[ ]*TP[ ]*(?<Type>[A-Za-z0-9]*)[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            // The manager receives name, type, format, which is not the order the fields appear in
            // the command.
            m_sRet = m_manager.NewPort(m_sName, m_sType, m_sFormat);
            return true;
        }

        override public string CreateReply()
        {
            if (IsValid()) return m_sRet;

            var s = string.Format("Failed - NWPT:NM Port Name,TP&ltSerial|Server|Client&gt,FM&lsA5|Ascii|ByteStuffed|LsStuff|sfBinary&gt");

            s = "<ErrorString Error=\"" + s + "\" />";

            return s;
        }

        override public bool DecodeCmd(string sParams)
        {
            if(!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);
            m_sName     = m.Groups["Name"].Value;
            m_sType     = m.Groups["Type"].Value;
            m_sFormat   = m.Groups["Format"].Value;
            return true;
        }
    }
}
