/*
 * Changes the name and the serial and network settings of one port chosen by numeric id. The
 * constructor decodes the text into the parameter list. Execute parses the id and applies each
 * given value through ProcessParameters, which also records whether any setting other than the
 * name was touched. Only in that case is the manager asked to update the port configuration; the
 * port is fetched either way. The first non-empty setter reply stops the run and becomes the
 * reply, and so does the text of an exception thrown by a setter or a conversion.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace Ixmebex.HubCmdParser
{
    class CFPT_Command : HubParser_Command
    {
        public ushort m_nId;
        /// <summary>
        /// Set by every setter case except Name. Execute reads it only after all setters succeed,
        /// to decide whether UpdatePortConfig is called.
        /// </summary>
        public bool m_bUpdateRequired;
        public string m_sName = "";
        public string m_sRet = "";

        public CFPT_Command(IManager m, string sParams) : base(m)
        {
            m_paramList = new List<CmdParams> {
                new CmdParams("Id"),
                new CmdParams("Name"),
                new CmdParams("Baud"),
                new CmdParams("Data"),
                new CmdParams("Stop"),
                new CmdParams("PortId"),
                new CmdParams("Parity"),
                new CmdParams("IpAddress"),
                new CmdParams("IpV6"),
                new CmdParams("SocketId"),
                new CmdParams("SendPort"),
                new CmdParams("ReceivePort"),
                new CmdParams("MaxConnections"),
                new CmdParams("Terminators"),
                new CmdParams("Format"),
                new CmdParams("Retry")
            };

            // Each key takes values matching its own character class, and most classes allow zero
            // characters. So "BD," captures an empty Baud, which DecodeCmd then ignores. Values
            // may hold colons, as in "TM13:10"; CommandParser rejoins colon-split pieces, so such
            // values arrive intact.
            ConfigureDecoder("[ ]*ID[ ]*(?<Id>[0-9]*),((([ ]*NM[ ]*?(?<Name>[A-Za-z0-9_]+))" +
                                "|([ ]*BD[ ]*(?<Baud>[0-9]*))" +
                                "|([ ]*DT[ ]*(?<Data>[7-9]*))" +
                                "|([ ]*ST[ ]*(?<Stop>[A-Za-z0-9]*))" +
                                "|([ ]*PR[ ]*(?<Parity>[A-Za-z0-9]*))" +
                                "|([ ]*PT[ ]*(?<PortId>[A-Za-z0-9]*))" +
                                @"|([ ]*IP[ ]*(?<IpAddress>[0-9]*\.[0-9]*\.[0-9]*\.[0-9]*))" +
                                "|([ ]*IP[ ]*(?<IpV6>[0-9a-fA-F]+::[0-9a-fA-F]+:[0-9a-fA-F]+:[0-9a-fA-F]+:[0-9a-fA-F]+%[0-9a-fA-F]+))" +
                                "|([ ]*SK[ ]*(?<SocketId>[0-9]*))" +
                                "|([ ]*UI[ ]*(?<ReceivePort>[0-9]*))" +
                                "|([ ]*UO[ ]*(?<SendPort>[0-9]*))" +
                                "|([ ]*MC[ ]*(?<MaxConnections>[0-9]*))" +
                                "|([ ]*TM[ ]*(?<Terminators>[0-9:]*))" +
                                "|([ ]*FM[ ]*(?<Format>[A-Za-z0-9]*))" +
                                "|([ ]*RT[ ]*(?<Retry>[A-Za-z]*)))" +
                                @"[,]?)+[ ]*\r?\n?");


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
            // An id of 0 stops here with true and an empty reply.
            if (m_nId <= 0)
            {
                return true;
            }

            m_sRet = ProcessParameters();
            if (m_sRet != "")
            {
                return true;
            }

            // A command that only renames the port leaves the flag false, so the port
            // configuration is not updated. GetPort is still called, and its result is not used.
            if (m_bUpdateRequired)
            {
                m_manager.UpdatePortConfig(m_nId, true);
            }
            m_manager.GetPort(m_nId);
            return true;
        }

        public override string CreateReply()
        {
            if (IsValid())
            {
                return m_sRet;
            }
            return FormatError("Failed - CFPT:ID ,NM ,BD,DT,ST,PR,PT,IP,SK,MC,RT,UI,UO");

        }

        public sealed override bool DecodeCmd(string sParams)
        {
            bool result = false;
            if (!CommandParser.IsMatch(sParams))
            {
                return false;
            }

            Match parts = CommandParser.Match(sParams);

            foreach(CmdParams p in m_paramList)
            {
                Group temp = parts.Groups[p.m_sName];
                if (temp != null && temp.Success)
                {
                    // Only Terminators is kept when empty, so "TM," can clear the terminators. Any
                    // other empty value counts as not given. A group that did not match is
                    // skipped, so Terminators is set only when TM appears.
                    if (!String.IsNullOrEmpty(temp.Value) || (string.IsNullOrEmpty(temp.Value) && (p.m_sName == "Terminators")))
                    {
                        p.m_sValue = temp.Value;
                        p.m_bSet = true;
                    }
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

            // Setters run in m_paramList order, from Name through Retry, not in the order the keys
            // appeared. Id has no case and is passed over.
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
                        case "Name":
                            m_sRet = m_manager.ConfigPortName(m_nId, param.m_sValue);
                            break;
                        case "Baud":
                            m_sRet = m_manager.ConfigPortBaud(m_nId, param.m_sValue);
                            m_bUpdateRequired = true;
                            break;
                        case "Data":
                            m_sRet = m_manager.ConfigPortData(m_nId, param.m_sValue);
                            m_bUpdateRequired = true;
                            break;
                        case "PortId":
                            m_sRet = m_manager.ConfigPortPortId(m_nId, param.m_sValue);
                            m_bUpdateRequired = true;
                            break;
                        case "Stop":
                            m_sRet = m_manager.ConfigPortStop(m_nId, param.m_sValue);
                            m_bUpdateRequired = true;
                            break;
                        case "Parity":
                            m_sRet = m_manager.ConfigPortParity(m_nId, param.m_sValue);
                            m_bUpdateRequired = true;
                            break;
                        case "IpAddress":
                        case "IpV6" :
                            m_sRet = m_manager.ConfigPortIpAddress(m_nId, param.m_sValue);
                            m_bUpdateRequired = true;
                            break;
                        // SK and UO both go to ConfigPortSocket. When both are given, SocketId
                        // runs first, and a non-empty reply from it stops the loop before
                        // SendPort.
                        case "SocketId":
                        case "SendPort":
                            m_sRet = m_manager.ConfigPortSocket(m_nId, param.m_sValue);
                            m_bUpdateRequired = true;
                            break;
                        case "ReceivePort":
                            m_sRet = m_manager.ConfigPortUdpReceiver(m_nId, param.m_sValue);
                            m_bUpdateRequired = true;
                            break;
                        case "Retry":
                            // Convert.ToBoolean accepts only "true" or "false" in any letter case.
                            // "RTyes" throws FormatException, which the catch below turns into the
                            // reply "CFPT: Unable to set Retry to yes, ..." followed by the
                            // exception text.
                            m_sRet = m_manager.ConfigPortRetry(m_nId, Convert.ToBoolean(param.m_sValue));
                            m_bUpdateRequired = true;
                            break;
                        case "MaxConnections":
                            // A value above 65535 makes Convert.ToUInt16 throw OverflowException,
                            // which the catch below turns into the reply.
                            m_sRet = m_manager.ConfigPortMaxConnections(m_nId, Convert.ToUInt16(param.m_sValue));
                            m_bUpdateRequired = true;
                            break;
                        case "Terminators":
                            m_sRet = m_manager.ConfigPortTerminators(m_nId, param.m_sValue);
                            m_bUpdateRequired = true;
                            break;
                        case "Format":
                            m_sRet = m_manager.ConfigPortFormat(m_nId, param.m_sValue);
                            m_bUpdateRequired = true;
                            break;
                        //intentional missing default case
                    }
                 }
                catch (Exception ex)
                {
                    // Any exception from a setter or a conversion becomes the reply, and the check
                    // below then stops the loop. m_bUpdateRequired stays unset for the parameter
                    // that threw.
                    m_sRet = String.Format("CFPT: Unable to set {0} to {1}, {2}", param.m_sName, param.m_sValue, ex);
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
