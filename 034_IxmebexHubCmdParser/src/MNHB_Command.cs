/*
 * Handles MNHB. It decodes an ON or OFF switch, passes it to the manager's MonitorHub, and replies
 * with the manager's text or a fixed XML error.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class MNHB_Command : HubParser_Command
    {
        public bool m_bOn = true;
        public string m_sRet = "";

        public MNHB_Command(IManager m, string sParams): base(m)
        {
            // O[NF]+ accepts ON, OF, OFF and longer mixes such as ONF.
            ConfigureDecoder(@"[ ]*?(?<On>O[NF]+)[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;
            m_sRet = m_manager.MonitorHub(m_bOn);
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : "<ErrorString Error=\"Failed - MNHB:ON|OFF\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            if(!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);
            // Only an exact ON, in any case, turns monitoring on. For example, 'off' captures
            // 'off' and sets false, and 'ONF' also gives false.
            m_bOn = string.Equals(m.Groups["On"].Value, "ON", StringComparison.OrdinalIgnoreCase);
            return true;
        }
    }
}
