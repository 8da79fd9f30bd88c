/*
 * Handles the ENPP command. The constructor decodes either a pipe name after NM or a numeric pipe
 * id after ID, and stores whether that worked. Execute turns a name into an id through the manager
 * and asks the manager to enable that pipe. CreateReply returns the manager's text, or a fixed XML
 * error when decoding failed.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class ENPP_Command : HubParser_Command
    {
        public ushort m_nId = 0;
        public string m_sName = "";
        public string m_sRet = "";

        public ENPP_Command(IManager m, string sParams): base(m)
        {
            // The pattern is unanchored, so the first NM or ID token anywhere in the text is used.
            // The decoder ignores case, so 'nm pipe_1' and 'id 7' also match.
            ConfigureDecoder(@"[ ]*((NM[ ]*?(?<Name>[A-Za-z0-9_]+))|(ID[ ]*?(?<Id>[0-9]+)))[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            // Zero also means 'no id given'. An explicit ID0 therefore falls through to a name
            // lookup with an empty name.
            if (m_nId == 0)
                m_nId = m_manager.PipeNameToId(m_sName);

            // m_nId is unsigned, so this rejects only zero. The command stays valid, and
            // CreateReply then returns the still-empty m_sRet.
            if (m_nId <= 0)
                return false;
                
            m_sRet = m_manager.EnablePipe(m_nId);
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : "<ErrorString Error=\"Failed - ENPP:NM&lt;Pipe Name&gt;|ID&lt;Pipe Id&gt;\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            bool bSet = false;
            if(!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);

            if(m.Groups["Id"].Success)
            {
                // Digits above 65535 leave the command invalid.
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
