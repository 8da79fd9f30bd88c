/*
 * Sets the log path, log size and log period, or reads back the log settings when no value is
 * given. The constructor fills the parameter list, sets the pattern and decodes the text at once,
 * so validity is fixed before Execute runs. Execute passes each given value to its manager setter
 * and collects the replies, and CreateReply returns them or a usage error.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class CFLG_Command : HubParser_Command
    {
        public string m_sRet = "";

        public CFLG_Command(IManager m, string sParams) : base(m)
        {
            m_paramList = new List<CmdParams> {
                new CmdParams("Path"),
                new CmdParams("Size"),
                new CmdParams("Period")
            };
            
            // The pattern is not anchored and needs a trailing \r\n. All three parts are optional,
            // so "SZ 5\r\n" sets only Size. A bare "\r\n" still matches with no group set, and so
            // does a DR path holding anything but letters and backslashes; both read back the
            // settings.
            ConfigureDecoder(@"([ ]*DR[ ]""(?<Path>[a-zA-Z]:[a-zA-Z\\]+)"")?([ ,]*SZ[ ](?<Size>[0-9.]+))?([ ,]*PD[ ](?<Period>[0-9]+))?[ ,]*\r\n");

            m_isValid = DecodeCmd(sParams);
        }

        public override bool Execute()
        {
            bool newSettingsRequested = false;
            if (IsValid())
            {
                string value = GetParamValue("Path");
                // Each setter's reply is appended to m_sRet, so a reply from any parameter given
                // survives.
                if (!String.IsNullOrEmpty(value))
                {
                    m_sRet = m_manager.SetLogPath(value);
                }
                value = GetParamValue("Size");
                if (!String.IsNullOrEmpty(value))
                {
                    m_sRet += m_manager.SetLogSize(value);
                }
                value = GetParamValue("Period");
                if (!String.IsNullOrEmpty(value))
                {
                    m_sRet += m_manager.SetLogPeriod(value);
                }
                // Reached with an empty m_sRet when no value was given or every setter replied
                // with an empty string. The reply is then the current settings, and Execute
                // returns true.
                if (m_sRet == "")
                {
                    m_sRet = m_manager.GetLogSettings();
                    newSettingsRequested = true;
                }
            }
            return newSettingsRequested;
        }

        public override string CreateReply()
        {
            if (IsValid())
            {
                return m_sRet;
            }
            return FormatError(">Failed - CFLG: [DR<Log Path>|SZ<Log Size (MB)>|PD<Log Period (Minutes)>]");

        }

        public sealed override bool DecodeCmd(string sParams)
        {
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

            return true;
        }

    }
}
