/*
 * Deletes one port picked by name or numeric id. The constructor decodes the text into the Id and
 * Name parameters. Execute parses the id, or looks a name up through the manager when no id was
 * given, and calls DeletePort. CreateReply returns the manager's reply or an XML error element.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class DLPT_Command : HubParser_Command
    {
        public ushort m_nId;
        public string m_sName = "";
        public string m_sRet = "";

        public DLPT_Command(IManager m, string sParams) : base(m)
        {
            m_paramList = new List<CmdParams> {
                new CmdParams("Id"),
                new CmdParams("Name")
            };

            // Only NM or ID is taken, whichever appears first. "NM" is followed by letters, digits
            // or underscores, "ID" by digits.
            ConfigureDecoder(@"[ ]*((NM[ ]*?(?<Name>[A-Za-z0-9_]+))|(ID[ ]*?(?<Id>[0-9]+)))[ ]*\r?\n?");

            m_isValid = DecodeCmd(sParams);
        }

        public override bool Execute()
        {
            if (!IsValid())
            {
                return false;
            }
            string sVal = GetParamValue("Id");
            if (String.IsNullOrEmpty(sVal))
            {
                sVal = GetParamValue("Name");
                m_nId = m_manager.PortNameToId(sVal);

            }
            else if (!ushort.TryParse(sVal, out m_nId))
            {
                // An id above 65535 is rejected.
                m_isValid = false;
                return false;
            }
            // A zero id, given directly or from the name lookup, ends here with false and an empty
            // reply.
            if (m_nId <= 0)
            {
                return false;
            }
            m_sRet = m_manager.DeletePort(m_nId);
            return true;
        }

        public override string CreateReply()
        {
            if (IsValid())
            {
                return m_sRet;
            }
            return "<ErrorString Error=\"Failed - DLPT:NM&lt;Port Name&gt; | ID&lt;Port Id&gt;\" />";
        }

        public sealed override bool DecodeCmd(string sParams)
        {
            bool result = false;
            if (!CommandParser.IsMatch(sParams))
            {
                return false;
            }
            Match parts = CommandParser.Match(sParams);

            foreach (CmdParams p in m_paramList)
            {
                Group temp = parts.Groups[p.m_sName];
                // A group that did not take part in the match has an empty Value and leaves its
                // parameter unset.
                if (!String.IsNullOrEmpty(temp?.Value))
                {
                    p.m_sValue = temp.Value;
                    p.m_bSet = true;
                }
            }

            if (IsParamSet("Id") || IsParamSet("Name"))
            {
                result = true;
            }

            return result;

        }
    }
}
