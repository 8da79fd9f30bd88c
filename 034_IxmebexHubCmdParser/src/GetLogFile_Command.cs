/*
 * Handles GetLogFile. Decoding copies the Id and Name groups into the shared parameter list
 * instead of typed fields. Execute then prefers the Id text, or falls back to looking up the Name
 * as a port, and asks the manager for that port's log file. The numeric id is parsed only during
 * Execute, so an out-of-range id turns the command invalid after construction.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class GetLogFile_Command : HubParser_Command
    {
        public ushort m_nId = 0;
        public string m_sName = "";
        public string m_sRet = "";

        public GetLogFile_Command(IManager m, string sParams): base(m)
        {
            // Entry names must equal the regex group names, because DecodeCmd looks each group up
            // by its entry's name.
            m_paramList = new List<CmdParams>
            {
                new CmdParams("Id"),
                new CmdParams("Name")
            };
            ConfigureDecoder(@"[ ]*((NM[ ]*?(?<Name>[A-Za-z0-9_]+))|(ID[ ]*?(?<Id>[0-9]+)))[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if (!IsValid())
                return false;

            // Id takes priority. The Name entry is read only when no Id text was captured.
            string sParam = GetParamValue("Id");
            if (string.IsNullOrEmpty(sParam))
            {
                sParam = GetParamValue("Name");
                m_nId = m_manager.PortNameToId(sParam);
            }
            else
            {
                // An Id above 65535 is rejected here, during Execute, not during
                // parsing.
                if (!ushort.TryParse(sParam, out m_nId))
                {
                    // Clearing m_isValid makes CreateReply return the error string instead of the
                    // empty m_sRet.
                    m_isValid = false;
                    return false;
                }
            }

            // This is reached with zero when the name lookup yields zero or the text was 'ID0'.
            // The command stays valid and the reply is empty.
            if (m_nId <= 0)
                    return false;

            m_sRet = m_manager.GetLogFile(m_nId);
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : "<ErrorString Error=\"Failed - GetLogFile:&lt;file&gt;\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            bool bRet = false;
            if (!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);

            foreach (var param in m_paramList)
            {
                Group group = m.Groups[param.m_sName];
                // A group that did not take part in the match has an empty Value, so its entry
                // stays unset.
                if (!string.IsNullOrEmpty(group?.Value))
                {
                    param.m_sValue = group.Value;
                    param.m_bSet = true;
                }
            }

            if (IsParamSet("Id") || IsParamSet("Name"))
                bRet = true;

            return bRet;
        }
    }
}
