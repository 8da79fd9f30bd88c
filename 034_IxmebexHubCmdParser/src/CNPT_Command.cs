/*
 * Connects one port picked by name or by numeric id. DecodeCmd stores either the id or the name.
 * Execute turns a name into an id through the manager when no id was stored, then calls
 * ConnectPort. CreateReply returns the manager's reply or a usage error.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class CNPT_Command : HubParser_Command
    {
        public ushort m_nId;
        public string m_sName = "";
        public string m_sRet = "";

        public CNPT_Command(IManager m, string sParams) : base(m)
        {
            // Only one of NM or ID is taken. With both present, the one appearing first in the
            // text wins, since the match is the leftmost one.
            ConfigureDecoder(@"[ ]*((NM[ ]*?(?<Name>[A-Za-z0-9_]+))|(ID[ ]*?(?<Id>[0-9]+)))[ ]*\r?\n?");

            m_isValid = DecodeCmd(sParams);
        }

        public override bool Execute()
        {
            if (!IsValid())
            {
                return false;
            }

            if (m_nId == 0)
            {
                m_nId = m_manager.PortNameToId(m_sName);
            }

            // A zero id, whether from the text or from the name lookup, ends here with false and
            // an empty reply.
            if (m_nId <= 0)
            {
                return false;
            }

            m_sRet = m_manager.ConnectPort(m_nId, true);
            return true;
        }

        public override string CreateReply()
        {
            if (IsValid())
            {
                return m_sRet;
            }
            return FormatError(">Failed - CNPT:NM<Port Name>|ID<Port Id>");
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
                // Digits beyond the ushort range leave the command invalid.
                result = ushort.TryParse(nameId.Value, out m_nId);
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
