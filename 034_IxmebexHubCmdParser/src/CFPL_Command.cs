/*
 * Sets the log suffix, log flags and log period of one port picked by its numeric id. The
 * constructor decodes the text into the parameter list. Execute resolves the id and hands each
 * given value to its manager setter through ProcessParameters. When every setter replies with an
 * empty string, Execute refreshes the port configuration and fetches the port. CreateReply returns
 * the first non-empty setter reply or a usage error.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class CFPL_Command : HubParser_Command
    {
        public ushort m_nId;
        public string m_sRet = "";
        public string m_sName = "";

        public CFPL_Command(IManager m, string sParams) : base(m)
        {
            m_paramList = new List<CmdParams> {
                new CmdParams("Id"),
                new CmdParams("Name"),
                new CmdParams("Suffix"),
                new CmdParams("Flags"),
                new CmdParams("Period")
            };

            // After "ID", optional digits and a comma, at least one of FG, PD or SF must follow,
            // in any order. When a key repeats, the group keeps its last capture, so "ID3,PD 5,PD
            // 10" gives Period "10". The pattern has no Name group, so only a non-empty Id lets
            // DecodeCmd succeed.
            ConfigureDecoder(@"[ ]*ID[ ]*(?<Id>[0-9]*),(([ ,]*FG[ ](?<Flags>[0-9]+))|([ ,]*PD[ ](?<Period>[0-9]+))|([ ,]*SF[ ](?<Suffix>[a-zA-Z0-9#]+)))+[ ,]*\r?\n?");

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
            // An id of 0 stops here with true and an empty reply, since m_sRet is still untouched.
            if (m_nId <= 0)
            {
                return true;
            }

            m_sRet = ProcessParameters();
            if (m_sRet != "")
            {
                return true;
            }
            // Only reached when every given setter replied with an empty string. The reply stays
            // empty, and the value GetPort returns is not used.
            m_manager.UpdatePortConfig(m_nId, false);
            m_manager.GetPort(m_nId); 
            return true;
        }

        public override string CreateReply()
        {
            if (IsValid())
            {
                return m_sRet;
            }
            return FormatError(">Failed - CFPL:[ID<id>,NM<Port Name>],SF<Suffix>,PD<Period>,FG<Flags>");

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
        protected string ProcessParameters()
        {
            // Setters run in m_paramList order (Suffix, Flags, Period), not the order the keys
            // appeared in the command. Id and Name have no case and are passed over.
            foreach (CmdParams param in m_paramList)
            {
                if (!param.m_bSet)
                {
                    continue;
                }
                try
                {
                    switch (param.m_sName)
                    {
                        case "Suffix":
                            m_sRet = m_manager.ConfigPortLogSuffix(m_nId, param.m_sValue);
                            break;
                        case "Period":
                            m_sRet = m_manager.ConfigPortLogPeriod(m_nId, param.m_sValue);
                            break;
                        case "Flags":
                            m_sRet = m_manager.ConfigPortFlags(m_nId, param.m_sValue);
                            break;
                        //intentional missing default case
                    }
                }
                catch (Exception ex)
                {
                    // The exception text goes back in the reply, and the loop stops there, so no
                    // later setter runs.
                    m_sRet = String.Format("CFPL: Unable to set {0} to {1}, {2}", param.m_sName, param.m_sValue, ex);
                }
                if (m_sRet != "")
                {
                    return m_sRet;
                }

            }

            return m_sRet;
        }
    }
}
