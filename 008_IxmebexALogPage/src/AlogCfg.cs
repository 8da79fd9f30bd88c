/*
 * Holds the single configuration for the four analogue pins and their shared power flag, and turns
 * ALOG reply lines into updates. ParseMsg tries the registered CommandSets in order (power, list
 * reply, pin reply) and uses the first whose regex matches. Replies carrying a pin number go to
 * that pin's Alog.SetParams; the others go to ProcessCmd, which records the power value. After any
 * processed reply, the static ListChangedEvent notifies subscribers. Static helpers convert
 * between AlogOutput values and the text forms used in replies.
 */
using System;
using Ixmebex.PageInterfaces;

namespace Ixmebex.ALogPage
{
    public class AlogCfg :
        GenericCfg
    {
        #region singleton enforcement

        /// <summary>
        /// Holds the single instance, created by the first GetCfg call.
        /// </summary>
        static AlogCfg s_config;

        /// <summary>
        /// The private constructor forces callers through GetCfg. Array slots 0 to 3 hold the pins
        /// numbered 1 to 4 in replies.
        /// </summary>
        AlogCfg()
        {
            m_alogs = new Alog[4];
            m_alogs[0] = new(AlogPins.Pin0);
            m_alogs[1] = new(AlogPins.Pin1);
            m_alogs[2] = new(AlogPins.Pin2);
            m_alogs[3] = new(AlogPins.Pin3);
            Initialise();
        }

        #endregion

        #region method: GetCfg

        public static AlogCfg GetCfg()
        {
            if (s_config != null)
                return s_config;

            s_config = new AlogCfg();

            s_config.Initialise();
            return s_config;
        }
        #endregion

        #region method: StringToOutput

        /// <summary>
        /// "HDG" maps to HdgSin, and SetParams may then switch it to HdgCos. Any text not found in
        /// m_alogOutputTypes yields None.
        /// </summary>
        public static AlogOutput StringToOutput(string s)
        {
            AlogOutput eOutput = AlogOutput.None;

            if (s == "HDG")
                eOutput = AlogOutput.HdgSin;
            else
            {
                foreach (AlogOutput n in m_alogOutputTypes)
                {
                    // The reply is in upper case (PITCH), the names are not (Pitch).
                    if (string.Equals(s, n.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        eOutput = n;
                        break;
                    }
                }
            }

            return eOutput;
        }
        #endregion
        #region method: OutputIdToString

        /// <summary>
        /// Both heading variants become "HDG", and other values give their enum name: 5 gives
        /// "HDG", 1 gives "Pitch". An id outside the enum gives its number as text.
        /// </summary>
        public static string OutputIdToString(int id)
        {
            AlogOutput ao = (AlogOutput)id;

            string sOutputStr = ao.ToString();

            if ((ao == AlogOutput.HdgSin) || (ao == AlogOutput.HdgCos))
                sOutputStr = "HDG";

            return (sOutputStr);

        }
        #endregion

        #region method: SinOrCos

        /// <summary>
        /// Supplies the SIN/COS suffix for heading outputs; every other output returns an empty
        /// string.
        /// </summary>
        public static string SinOrCos(int id)
        {
            AlogOutput ao = (AlogOutput)id;

            string s = "";

            switch (ao)
            {
                case AlogOutput.HdgSin:
                    s = "SIN";
                    break;
                case AlogOutput.HdgCos:
                    s = "COS";
                    break;
                default:
                    break;
            }

            return s;
        }
        #endregion

        #region Events: ListChangedEvent 

        /// <summary>
        /// Static, so subscribers hear about every processed reply; FireListChanged raises it, and
        /// raising it with no subscribers does nothing.
        /// </summary>
        static event GenericPage.PropertyChangedHandler? ListChangedEvent;
        public static void SubscribeToListChanged(GenericPage.PropertyChangedHandler ev)
        {
            ListChangedEvent += ev;
        }

        public static void UnsubscribeToListChanged(GenericPage.PropertyChangedHandler ev)
        {
            ListChangedEvent -= ev;
        }

        public static void FireListChanged()
        {
            ListChangedEvent?.Invoke();
        }
        #endregion

        #region method: InitCommandResponses

        /// <summary>
        /// This is our list of commands to send and their corresponding regular expressions to extract details from the reply
        /// </summary>
        protected override void InitCommandResponses()
        {
            // ALOG POWER <id>
            InitPower();

            // ALOG LIST
            InitAlogListResp();

            // ALOG <id> outut scale
            InitPin();
        }

        private void InitPower()
        {
            // Power captures a single 0 or 1.
            CommandSet cs = new("ALOG POWER (?<Power>[0-1])", "Analogue Pin Settings");
            cs.m_lsParams.Add(new ParseCfgParam("Power"));
            m_lsRegEx.Add(cs);

            // Also queues the "alog list" command text in m_cmdResponseList.
            m_cmdResponseList.Add("alog list");
        }

        private void InitPin()
        {
            // Scale and the SIN/COS suffix are optional here. This pattern would also match list
            // replies, which is why InitAlogListResp is registered ahead of it.
            CommandSet cs = new( @"ALOG (?<AlogNo>[1-4])[ ]*(?<Output>[A-Z]+)[ ]*(?<Scale>[0-9\.]+)?[ ]*(?<Hdg>(SIN)|(COS))?[ ]*", "Analogue Pin Settings");
            cs.m_lsParams.Add(new ParseCfgParam("AlogNo"));
            cs.m_lsParams.Add(new ParseCfgParam("Output"));
            cs.m_lsParams.Add(new ParseCfgParam("Scale"));
            cs.m_lsParams.Add(new ParseCfgParam("Hdg"));
            m_lsRegEx.Add(cs);
        }

        private void InitAlogListResp()
        {
            // List replies must include a scale and an "RP" field whose digits go to Lid (the
            // lever-arm value), so an "RP" line is parsed in full by this pattern.
            CommandSet cs = new(@"ALOG (?<AlogNo>[1-4])[ ]*(?<Output>[A-Z]+)[ ]*(?<Scale>[0-9\.]+)[ ]*(?<Hdg>(SIN)|(COS))?[ ]*RP[ ]+(?<Lid>[0-4]+)", "Analogue Pin Settings");
            cs.m_lsParams.Add(new ParseCfgParam("AlogNo"));
            cs.m_lsParams.Add(new ParseCfgParam("Output"));
            cs.m_lsParams.Add(new ParseCfgParam("Scale"));
            cs.m_lsParams.Add(new ParseCfgParam("Hdg"));
            cs.m_lsParams.Add(new ParseCfgParam("Lid"));
            m_lsRegEx.Add(cs);
        }

        #endregion

        #region method: ParseMsg

        public override bool ParseMsg(string sMsg)
        {
            // Lines without the ALOG prefix are rejected before any regex work.
            if (sMsg.StartsWith("ALOG") == false)
                return (false);

            bool bResponseProcessed = false;
            foreach (CommandSet c in m_lsRegEx)
            {
                System.Text.RegularExpressions.Regex? regEx = c.m_regEx;

                // Only the first matching CommandSet is used; the outer loop breaks after it, so
                // the registration order decides precedence.
                if (regEx.IsMatch(sMsg) == true)
                {
                    System.Text.RegularExpressions.MatchCollection? mc = regEx.Matches(sMsg);
                    foreach (System.Text.RegularExpressions.Match m in mc)
                    {
                        if (c.ParseCmds(m) == false)
                            continue;

                        // A reply without a pin number, such as the power reply, updates the
                        // shared state through ProcessCmd.
                        if (String.IsNullOrEmpty(c.FindParam("AlogNo")))
                        {
                            ProcessCmd(c);
                        }
                        else
                        {
                            byte nAlogNo = Convert.ToByte(c.FindParam("AlogNo"));
                            // Guards the array index; the regex already limits AlogNo to 1 to 4.
                            if ((nAlogNo <= 0) || (nAlogNo >= 5))
                                break;

                            // Pin n updates m_alogs[n - 1]: "ALOG 2 PITCH 1.0 RP 0" updates
                            // m_alogs[1]. The break stops after the first match carrying a pin
                            // number.
                            m_alogs[nAlogNo - 1].SetParams(c);
                            break;
                        }
                    }
                    
                    // The reply counts as processed once its regex matched, even if no match
                    // parsed successfully.
                    m_sDescription = c.ToString();
                    bResponseProcessed = true;
                    break;
                }
            }
            if (bResponseProcessed)
                FireListChanged();

            return bResponseProcessed;
        }
        #endregion
        #region method: ProcessCmd

        /// <summary>
        /// Only the Power parameter is stored; other names fall through the switch.
        /// </summary>
        protected override void ProcessCmd(CommandSet cmd)
        {
            foreach (ParseCfgParam param in cmd.m_lsParams)
            {
                if (param.m_bSet == true)
                {
                    switch (param.m_sName)
                    {
                        case "Power":
                            m_sPower = param.Value;
                            break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Any stored value other than "0" counts as powered, and the initial "0" reads as off.
        /// </summary>
        public bool GetPower()
        {
            return (m_sPower != "0");
        }
        public string m_sPower = "0";

        /// <summary>
        /// Used only for the name lookup in StringToOutput; the names are unique, so this order,
        /// which differs from the enum, does not change the result.
        /// </summary>
        public static object[] m_alogOutputTypes = new object[] { 
            AlogOutput.None, 
            AlogOutput.HdgSin,
            AlogOutput.HdgCos,
            AlogOutput.Pitch,
            AlogOutput.Roll,
            AlogOutput.Yaw,
            AlogOutput.Heave,
            AlogOutput.Vz 
        };

        /// <summary>
        /// Four entries, indexed by pin number minus 1.
        /// </summary>
        public Alog[] m_alogs;
    }
}
