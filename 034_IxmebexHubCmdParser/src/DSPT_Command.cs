/*
 * Disconnects one port picked by name or numeric id. DecodeCmd stores either the id or the name.
 * Execute resolves a name to an id through the manager when needed and calls DisconnectPort.
 * CreateReply returns the manager's reply or a plain usage string.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class DSPT_Command : HubParser_Command
    {
        public ushort m_nId;
        public string m_sName = "";
        public string m_sRet = "";

        public DSPT_Command(IManager m, string sParams) : base(m)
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
            if (m_nId == 0)
            {
                m_nId = m_manager.PortNameToId(m_sName);
            }
            // A zero id after the lookup ends here with false and an empty reply.
            if (m_nId <= 0)
            {
                return false;
            }
            m_sRet = m_manager.DisconnectPort(m_nId, false);
            return true;
        }

        public override string CreateReply()
        {
            if (!IsValid())
            {
                return "Failed - DSPT:NM&ltPort Name&gt|ID&ltPort Id&gt";
            }
            return m_sRet;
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
                // Digits that do not fit a ushort make TryParse fail, which leaves the command
                // invalid.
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
