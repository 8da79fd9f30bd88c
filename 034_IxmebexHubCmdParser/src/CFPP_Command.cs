/*
 * Changes the name, input port, output port or filter of one pipe chosen by id. The constructor
 * decodes the text into the parameter list. Execute parses the id, applies each given value
 * through ProcessParameters, and on success replaces the reply with the full configuration from
 * GetCfg. The first non-empty reply from a pipe setter becomes the reply, and Execute then returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class CFPP_Command : HubParser_Command
    {
        public ushort m_nId;
        public string m_sName = "";
        public string m_sRet = "";

        public CFPP_Command(IManager m, string sParams) : base(m)
        {
            m_paramList = new List<CmdParams> {
                new CmdParams("Id"),
                new CmdParams("Name"),
                new CmdParams("In"),
                new CmdParams("Out"),
                new CmdParams("Filter")
            };

            // A non-empty id and a comma are required, then one or more NM, IN, OT or FL items,
            // each optionally followed by a comma. FL takes hex digits, so "ID2,IN 3,FL 0aF" sets
            // In to "3" and Filter to "0aF".
            ConfigureDecoder(@"[ ]*ID[ ]*(?<Id>[0-9]+),((([ ]*NM[ ]*?(?<Name>[A-Za-z0-9_]+))|([ ]*IN[ ]*(?<In>[0-9]+))|([ ]*OT[ ]*(?<Out>[0-9]+))|([ ]*FL[ ]*(?<Filter>[0-9A-Fa-f]+)))[,]?)+[ ]*\r?\n?");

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
                m_nId = m_manager.PipeNameToId(sVal);

            }
            else if (!ushort.TryParse(sVal, out m_nId))
            {
                // An id above 65535 is rejected.
                m_isValid = false;
                return false;
            }
            // An id of 0 ends here with false and an empty reply.
            if (m_nId <= 0)
            {
                return false;
            }

            m_sRet = ProcessParameters();
            if (m_sRet != "")
            {
                return false;
            }

            m_sRet = m_manager.GetCfg();
            return true;
        }


        public override string CreateReply()
        {
            if (IsValid())
            {
                return m_sRet;
            }
            return FormatError(">Failed - CFPP:ID<Pipe Id>, [ NM<Pipe Name>|IN<In port>|OT<Out port>|FL<Filter> ]");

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

            // Setters run in list order (Name, In, Out, Filter), whatever order the command gave
            // them in.
            foreach (CmdParams param in m_paramList)
            {
                if (!param.m_bSet)
                {
                    continue;
                }

                switch (param.m_sName)
                {
                    // The id is converted again from its text. Execute has already checked that it
                    // fits a ushort, so this conversion cannot overflow.
                    case "Id":
                        m_nId = Convert.ToUInt16(param.m_sValue);
                        break;
                    case "Name":
                        if (m_nId > 0)
                        {
                            m_sRet = m_manager.ConfigPipeName(m_nId, param.m_sValue);
                        }
                        else
                        {
                            m_sName = m_sRet;
                        }
                        break;
                    // In and Out are converted with Convert.ToUInt16. A value above 65535 throws
                    // OverflowException, and this method has no catch for it.
                    case "In":
                        m_sRet = m_manager.ConfigPipeIn(m_nId, Convert.ToUInt16(param.m_sValue));
                        break;
                    case "Out":
                        m_sRet = m_manager.ConfigPipeOut(m_nId, Convert.ToUInt16(param.m_sValue));
                        break;
                    case "Filter":
                        m_sRet = m_manager.ConfigPipeFilter(m_nId, param.m_sValue);
                        break;
                }
                if (m_sRet != "")
                {
                    return m_sRet;
                }
            }

            // The first setter error is returned at once; otherwise the last setter's reply is
            // returned.
            return m_sRet;
        }
    }
}
