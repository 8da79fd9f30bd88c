/*
 * Disables one pipe picked by name or numeric id. DecodeCmd stores either the id or the name.
 * Execute turns a name into an id through the manager when no id is stored and calls DisablePipe.
 * CreateReply returns the manager's reply or an XML error element.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class DSPP_Command : HubParser_Command
    {
        public ushort m_nId;
        public string m_sName = "";
        public string m_sRet = "";

        public DSPP_Command(IManager m, string sParams) : base(m)
        {
            ConfigureDecoder(@"[ ]*((NM[ ]*?(?<Name>[A-Za-z0-9_]+))|(ID[ ]*?(?<Id>[0-9]+)))[ ]*\r?\n?");

            m_isValid = DecodeCmd(sParams);
        }

        public override bool Execute()
        {
            if (!IsValid())
            {
                return false;
            }
            // m_nId is non-zero only when DecodeCmd parsed a non-zero ID, so a command given by
            // name is resolved here through PipeNameToId.
            if (m_nId == 0)
            {
                m_nId = m_manager.PipeNameToId(m_sName);
            }
            // A zero id after the lookup ends here with false and an empty reply.
            if (m_nId <= 0)
            {
                return false;
            }
            m_sRet = m_manager.DisablePipe(m_nId);
            return true;
        }

        public override string CreateReply()
        {
            if (IsValid())
            {
                return m_sRet;
            }
            return "<ErrorString Error=\"Failed - DSPP:NM&lt;Pipe Name&gt;|ID&lt;Pipe Id&gt;\" />";
        }

        public sealed override bool DecodeCmd(string sParams)
        {
            bool result = false;
            if (!CommandParser.IsMatch(sParams))
            {
                return false;
            }
            Match parts = CommandParser.Match(sParams);
            Group nameId = parts.Groups["Id"];
            Group name = parts.Groups["Name"];

            if (nameId.Success)
            {
                // ID values above 65535 are rejected as invalid.
                if (!ushort.TryParse(nameId.Value, out m_nId))
                {
                    return false;
                }
                result = true;
            }
            else if (name.Success)
            {
                m_sName = name.Value;
                result = true;
            }

            return result;
        }
    }
}
