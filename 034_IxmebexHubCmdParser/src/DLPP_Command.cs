/*
 * Deletes one pipe picked by name or id, or several pipes given as a comma-separated id list.
 * DecodeCmd stores the id, the list or the name. Execute sends a list to DeletePipes; otherwise it
 * turns a name into an id through the manager and calls DeletePipe. CreateReply returns the
 * manager's reply or an XML error element.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class DLPP_Command : HubParser_Command
    {
        public ushort m_nId;
        public string m_sName = "";
        public string m_sRet = "";
        // several ids, comma separated ("ID1,2,3"), go to DeletePipes
        public string m_sIdList = "";

        public DLPP_Command(IManager m, string sParams) : base(m)
        {
            // IdList captures the ",n" pieces after the first id, so "ID4,7,9" gives Id "4" and
            // IdList ",7,9".
            ConfigureDecoder(@"[ ]*((NM[ ]*?(?<Name>[A-Za-z0-9_]+))|(ID[ ]*?(?<Id>[0-9]+)(?<IdList>(,[0-9]+)*)))[ ]*\r?\n?");

            m_isValid = DecodeCmd(sParams);
        }

        public override bool Execute()
        {
            if (!IsValid())
            {
                return false;
            }
            // A list takes precedence over the single id and is passed on as text. Only its first
            // id was checked against the ushort range in DecodeCmd.
            if (m_sIdList.Length > 0)
            {
                m_sRet = m_manager.DeletePipes(m_sIdList);
                return true;
            }
            if (m_nId == 0)
            {
                m_nId = m_manager.PipeNameToId(m_sName);
            }
            if (m_nId <= 0)
            {
                return false;
            }
            m_sRet = m_manager.DeletePipe(m_nId);
            return true;
        }

        public override string CreateReply()
        {
            if (IsValid())
            {
                return m_sRet;
            }
            return "<ErrorString Error=\"Failed - DLPP:NM&lt;Pipe Name&gt;|ID&lt;Pipe Id&gt;\" />";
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
                // An ID outside the ushort range leaves the command invalid.
                if (!ushort.TryParse(nameId.Value, out m_nId))
                {
                    return false;
                }
                if (parts.Groups["IdList"].Length > 0)
                {
                    // The first id is put back in front, so m_sIdList holds "4,7,9" for the
                    // example above.
                    m_sIdList = nameId.Value + parts.Groups["IdList"].Value;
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
