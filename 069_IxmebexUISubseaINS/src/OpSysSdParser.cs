/*
 * Reads INS command lines and uses a fixed set of regular expressions to pick out output-port,
 * serial, network and SD-logging settings. A single shared instance builds the command sets once
 * and reuses them. ExtractSdMessages goes through a whole command list and gathers the SD log and
 * SD output telegram lists into SdLogs and SdOps. ShouldISkipThisMessage checks one command and,
 * through SetParams, reports whether it touches this unit's own port or the network address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ixmebex.HubHelper;
using Ixmebex.LsCommsPage;
using Ixmebex.HubComms;
using EB = Ixmebex.PageInterfaces.EnumHelpers;
using Ixmebex.FeedPages;
using Ixmebex.InsHubCmd;
using Ixmebex.PageInterfaces;
using Ixmebex.SystemPage;

namespace Ixmebex.UISubseaINS
{
    class OpSysSdParser : IOpSysSdConfiguration
    {
        /// <summary>
        /// Shared instance handed out by GetConfiguration; it stays null until the first call.
        /// </summary>
        static IOpSysSdConfiguration s_opSysSdParser;
        readonly List<CommandSet> m_lsRegEx;

        OpSysSdParser()
        {
            // Six command sets are added in the order below, and every parse loop tries them in
            // that order. Extraction does not stop at the first set that matches.
            m_lsRegEx = new List<CommandSet>(10);
            InitMultiplex();
            InitSerialResp();
            InitNet();
            InitLogsdMsg();
            InitOpsdMsg();
        }
        #region IOpSysSdConfiguration

        public string SdLogs { get; private set; }
        public string SdOps { get; private set; }

        /// <summary>
        /// Creates the parser on the first call and returns the same instance afterwards. The
        /// check-then-assign has no lock around it.
        /// </summary>
        public static IOpSysSdConfiguration GetConfiguration()
        {
            return s_opSysSdParser ?? (s_opSysSdParser = new OpSysSdParser());
        }

        #endregion IOpSysSdConfiguration

        #region Private Helpers

        void InitNet()
        {
            var cs = new CommandSet(@"SYS NET" + @" (?<IpAddress>[0-9]+\.[0-9]+\.[0-9]+\.[0-9]+)"
                +  @"[ ]*(?<SubNet>[0-9]+\.[0-9]+\.[0-9]+\.[0-9]+)?", "Network settings");
            cs.m_lsParams.Add(new ParseCfgParam("IpAddress"));
            m_lsRegEx.Add(cs);
        }

        void InitSerialResp()
        {
            // Matches e.g. "OP 2 SER 115200 8 N 1". PortNo is a single digit, and only PortNo and
            // Baud are registered.
            var cs = new CommandSet("OP" + @"[ ]*(?<PortNo>[0-9]{1})" + @"[ ]*SER"
                + @"[ ]*(?<Baud>[0-9]+)"
                + @"[ ]*(?<Data>[78])"
                + @"[ ]*(?<Parity>[NOE])"
                + @"[ ]*(?<Stop>[12])"
                , "Output message serial settings");
            cs.m_lsParams.Add(new ParseCfgParam("PortNo"));
            cs.m_lsParams.Add(new ParseCfgParam("Baud"));
            m_lsRegEx.Add(cs);
        }

        void InitMultiplex()
        {
            var cs = new CommandSet(@"OP (?<PortNo>[0-9]+) NET" + " ("
                + "(?<Protocol>(TCP|UDP|MULTI))" + ")" + @"[ ]+"
                + "(" + "(?<UdpIp>[0-9]+\\.[0-9]+\\.[0-9]+\\.[0-9]+)" + @"[ ]+" + ")?"
                + @"MULTIPLEX (?<Mplex>[0-1]+)", "Network Port settings");
            cs.m_lsParams.Add(new ParseCfgParam("PortNo"));
            cs.m_lsParams.Add(new ParseCfgParam("Mplex"));
            m_lsRegEx.Add(cs);

            cs = new CommandSet(@"OP" + @"[ ]*(?<PortNo>[0-9]{1})" + @"[ ]*MULTIPLEX"
                + @"[ ]*(?<Mplex>(1|0))",
                "Output message settings");
            cs.m_lsParams.Add(new ParseCfgParam("PortNo"));
            cs.m_lsParams.Add(new ParseCfgParam("Mplex"));
            m_lsRegEx.Add(cs);
        }

        void InitLogsdMsg()
        {
            // For "LOG SD MSG + GGA ZDA" the optional plus and the spaces are skipped, and
            // SDLogTelegrams captures "GGA ZDA". The match is not anchored, so the text may sit
            // inside a longer line.
            var cs = new CommandSet(@"LOG" + @"[ ]*" + "SD" + @"[ ]*" + "MSG" + @"[ ]*"
                + @"[+]?"
                + @"[ ]*" + @"(?<SDLogTelegrams>[A-Za-z0-9 ]+)"
                , "LOG SD Messages");
            cs.m_lsParams.Add(new ParseCfgParam("SDLogTelegrams"));
            m_lsRegEx.Add(cs);

        }

        void InitOpsdMsg()
        {
            // Like the LOG form, but the captured list may also contain dots.
            var cs = new CommandSet(@"OP"  + @"[ ]*" + "SD" + @"[ ]*" + "MSG" + @"[ ]*"
                + @"[+]?"
                + @"(?<OPSDTelegrams>[A-Za-z0-9. ]+)"
                , "OP SD Messages");
            cs.m_lsParams.Add(new ParseCfgParam("OPSDTelegrams"));
            m_lsRegEx.Add(cs);
        }


        #endregion Private Helpers
        
        /// <summary>
        /// SdLogs and SdOps are rebuilt from scratch on every call. Captured values are appended
        /// one after another with no separator, so two LOG SD lines "A" and "B" give "AB".
        /// </summary>
        public void ExtractSdMessages(IEnumerable<string> commands)
        {
            StringBuilder sbSdLogs = new StringBuilder();
            StringBuilder sbSdOps = new StringBuilder();
            foreach (var cmd in commands)
            {
                // Blank lines and any line containing "//" are ignored completely.
                if (string.IsNullOrEmpty(cmd) == false && !cmd.Contains("//"))
                {
                    foreach (var cs in m_lsRegEx)
                    {
                        // A set counts only if at least one of its matches is accepted by
                        // ParseCmds. The parameter Values read below are the ones held after that
                        // call.
                        if (cs.m_regEx.IsMatch(cmd) && cs.m_regEx.Matches(cmd).Cast<Match>().Any(m => cs.ParseCmds(m)))
                        {
                            foreach (var p in cs.m_lsParams)
                            {
                                switch (p.m_sName)
                                {
                                    case "SDLogTelegrams":
                                        // A value of exactly "0" is left out, as are empty ones.
                                        if (!string.IsNullOrEmpty(p.Value) && p.Value != "0")
                                        {
                                            sbSdLogs.Append(p.Value);
                                        }
                                        break;
                                    case "OPSDTelegrams":
                                        if (!string.IsNullOrEmpty(p.Value) && p.Value != "0")
                                        {
                                            sbSdOps.Append(p.Value);
                                        }
                                        break;                                    
                                }
                            }
                        }
                    }
                }
            }

            SdLogs = sbSdLogs.ToString();
            SdOps = sbSdOps.ToString();
        }

        /// <summary>
        /// Returns true as soon as one command set matches, parses and SetParams accepts it. Once
        /// rtn_val is true, the remaining sets are not parsed.
        /// </summary>
        public bool ShouldISkipThisMessage(ILodestar cmdPort, string command)
        {
            bool rtn_val = false;

            foreach (var cs in m_lsRegEx)
            {
                if (cs.m_regEx.IsMatch(command) && !rtn_val
                    && cs.m_regEx.Matches(command).Cast<Match>().Any(m => cs.ParseCmds(m)))
                {
                    rtn_val = SetParams(cmdPort, cs);
                }
            }

            return rtn_val;
        }

        /// <summary>
        /// bBaud and bMplex are set because the set declares those parameters, not because of their
        /// values. So any serial or multiplex command that names this unit's port returns true. For
        /// example, "OP 2 SER 9600 8 N 1" returns true when m_sThisPort is "2".
        /// </summary>
        static bool SetParams(ILodestar cmdPort, CommandSet cs)
        {
            ushort nPort = 0;
            bool bBaud = false;
            bool bMplex = false;
            string ip = string.Empty;
            bool isTriggerToGetSystemConfig = false;
            foreach (var p in cs.m_lsParams)
            {
                switch (p.m_sName)
                {
                    case "Baud":
                        bBaud = true;
                        break;
                    case "PortNo":
                        // A PortNo above 65535, which the multi-digit network form allows, makes
                        // Convert.ToUInt16 throw OverflowException.
                        nPort = Convert.ToUInt16(p.Value);
                        break;
                    case "Mplex":
                        bMplex = true;
                        break;
                    case "IpAddress":
                        ip = p.Value;
                        break;
                };
            }

            // If no PortNo was parsed, nPort stays 0 and is compared with this port as 0.
            if (Convert.ToInt32(SystemCfg.GetCfg().m_sThisPort) == nPort)
            {
                if (bMplex)
                {
                    isTriggerToGetSystemConfig = true;
                }
                if (bBaud)
                {
                    isTriggerToGetSystemConfig = true;
                }
            }

            // A SYS NET address counts only when the command arrives on a socket port.
            if (string.IsNullOrEmpty(ip) == false && cmdPort.IsSocketPort())
            {
                isTriggerToGetSystemConfig = true;
            }

            return isTriggerToGetSystemConfig;
        }
    }
}
