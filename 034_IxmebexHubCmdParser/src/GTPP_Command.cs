/*
 * Handles the GTPP command. The constructor decodes either a pipe name after NM or a numeric pipe
 * id after ID. Execute turns a name into an id through the manager and fetches that pipe's
 * description as the reply. If decoding failed, CreateReply returns a fixed XML error instead.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class GTPP_Command : HubParser_Command
    {
        public ushort m_nId = 0;
        public string m_sName = "";
        public string m_sRet = "";

        public GTPP_Command(IManager m, string sParams): base(m)
        {
            // The pattern is unanchored and ignores case, so the first NM or ID token in the text
            // wins. For example, 'id 12' yields id 12.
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
                    m_nId = m_manager.PipeNameToId(m_sName);

            // The id is unsigned, so only zero is rejected here. The command stays valid and the
            // reply is the empty m_sRet.
            if (m_nId <= 0)
                    return false;

            m_sRet = m_manager.GetPipe(m_nId);
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : "<ErrorString Error=\"Failed - GTPP:NM&lt;Pipe Name&gt;|ID&lt;Pipe Id&gt;\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            bool bSet = false;
            if(!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);

            if(m.Groups["Id"].Success)
            {
                // An id above 65535 leaves the command invalid.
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
