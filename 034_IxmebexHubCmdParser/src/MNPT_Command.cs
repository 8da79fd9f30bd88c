/*
 * Handles MNPT. The constructor decodes either a port name after NM or a numeric port id after ID.
 * Execute turns a name into an id through the manager's port lookup and asks the manager to
 * monitor that port. CreateReply returns the manager's text, or a fixed XML error when decoding
 * failed.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class MNPT_Command : HubParser_Command
    {
        public ushort m_nId = 0;
        public string m_sName = "";
        public string m_sRet = "";

        public MNPT_Command(IManager m, string sParams): base(m)
        {
            ConfigureDecoder(@"[ ]*((NM[ ]*?(?<Name>[A-Za-z0-9_]+))|(ID[ ]*?(?<Id>[0-9]+)))[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            // Zero also means 'no id given', so an explicit ID0 leads to a lookup of the empty
            // name.
            if (m_nId == 0)
                m_nId = m_manager.PortNameToId(m_sName);

            // The id is unsigned, so only zero is rejected. The command stays valid and the reply
            // is the empty m_sRet.
            if (m_nId <= 0)
                return false;

            m_sRet = m_manager.MonitorPort(m_nId);
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : "<ErrorString Error=\"Failed - MNPT:NM Port Name |ID Port Id\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            bool bSet = false;
            if(!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);

            if(m.Groups["Id"].Success)
            {
                // Values above 65535 do not fit a port id and leave the command invalid.
                if (!ushort.TryParse(m.Groups["Id"].Value, out m_nId))
                    return false;
                bSet = true;
            }
            else
            if(m.Groups["Name"].Success)
            {
                m_sName = m.Groups["Name"].Value;
                bSet = true;
            }
            return bSet;
        }
    }
}
