/*
 * Defines the shared vocabulary and plumbing for reading configuration replies: string and integer
 * constants, a named-parameter holder, a regex-driven command set, and the abstract base for
 * configuration handlers. A GenericCfg subclass fills its CommandSet list and its outgoing command
 * list during Initialise, which also registers it with LodestarCfg. Incoming text then reaches
 * ParseMsg. There the first CommandSet whose regex matches copies its named groups into its
 * ParseCfgParam entries through ParseCmds and hands the set to the subclass's ProcessCmd.
 * GenericPage holds static port and error-report references and the delegate types used by the
 * change and line-received events.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.LsCommsPage;

namespace Ixmebex.PageInterfaces
{
    public class TeleNames
    {
        public const string obsSUSBL = "obStSUSBL";
        public const string obsPDEPTH = "obStPDEPTH";
        public const string obsSVS = "obStSVS";
        public const string obsZUPT = "obStZUPT";
        public const string obsZMD = "obStZMD";
        public const string obsDVL = "obStDVL";
        public const string obsGPSPos = "obStGPSPos";
        public const string obsLBL = "obStLBL";
        public const string obsXPOS = "obStXPOS";
        public const string BIST = "BIST";
        public const string obsStatus = "OBSERVATIONSTATUS";
        public const string TimeSys = "TIMESYS";
        public const string Nav = "Nav";
        public const string NavQual = "NavQual";
        public const string PSIMSSB = "PSIMSSB";

        public const string SON2 = "SON2";
        public const string PRDDIGIQKPA = "PRDDIGIQKPA";
        public const string PRDDIGIQPSI = "PRDDIGIQPSI";
        public const string PRDDIGIQM = "PRDDIGIQM";
        public const string PRDDPT = "DPT";
        public const string PRDSONDEPM = "PSONDEP";
        public const string PRDDIGIQOPSI = "PRDDIGIQOPSI";
        public const string WINSON = "WINSON";
        public const string PRDSVX2DBAR = "PRDSVX2DBAR";
        public const string SVS = "SVS";

        public const string GGA = "GGA";
        public const string DXMAT = "DXMAT";
        public const string PDIAGMAT = "PDIAGMAT";

        public const string PSONBCNTIDE = "PSONBCNTIDE";
    }
    public class ComponentNames
    {
        public const string LodestarHardware = "SPRINT";
        public const string LodestarAHRS = "AHRS";
        public const string LodestarINS = "INS";
        public const string SUSBL = "USBL";
        public const string GPS = "GPS";
        public const string LBL = "LBL";
        public const string DVLAiding = "DVL";
        public const string DepthPressureAiding = "Depth";
        public const string SoundVelocity = "SoundVelocity";
        public const string TimeSynch = "TimeSynch";
        public const string Logging = "Logging";
        public const string ZUPT = "ZeroVelocityUpdate";
        public const string ZMD = "ZeroMeanDepth";
        public const string XPOS = "ExternalPosition";
    }
    public class SubComponentNames
    {
        public const string COMMS = "COMMS";
        public const string IMU = "IMU";
        public const string CCA = "CCA";
    }

    /// <summary>
    /// Chart and beacon handle numbers. The last two are static rather than const, so they are
    /// shared, writable counters that both start at the history start value of 300.
    /// </summary>
    public class GlobalUIDs
    {
        public const int INS_CHART_HANDLE = 1;
        public const int SUSBL_CHART_HANDLE = 2;
        public const int GPS_CHART_HANDLE = 3;
        public const int XPOS_CHART_HANDLE = 4;
        public const int CHART_SHAPE_START_HANDLE_W7 = 10;
        public const int LBL_BCN_START_HANDLE = 100;
        public const int LBL_BCN_RANGE_START_HANDLE = 100;
        public const int Chart_LBL_BCN_Hist_Start_Handle = 300;
        public static int Chart_LBL_BCN_Hist_Curr_Handle = 300;
        public static int Chart_LBL_BCN_Hist_End_Handle = 300;
    }

    /// <summary>
    /// A named value filled from the regex group of the same name; m_bSet records whether the
    /// current value is non-null.
    /// </summary>
    public class ParseCfgParam
    {
        private string m_sValue;
        public bool m_bSet = false;
        public readonly string m_sName;
        /// <summary>
        /// Leaves Value null, so m_bSet stays false until a value arrives.
        /// </summary>
        public ParseCfgParam(string sName)
        {
            m_sName = sName;
        }
        public ParseCfgParam(string sName, string sVal)
        {
            m_sName = sName;
            Value = sVal;
        }
        public string Value
        {
            get => m_sValue;
            set
            {
                // Assigning the value already held is ignored, so m_bSet keeps its state; null
                // clears it, and any other string, even an empty one, sets it.
                if (m_sValue == value)
                    return;
                m_sValue = value;
                m_bSet = value != null;
            }

        }
    }
    /// <summary>
    ///  one of these for every expected input from CLI, (during cfg load)
    /// </summary>
    public class CommandSet
    {
        public readonly Regex m_regEx;
        /// <summary>
        /// Each entry's m_sName must equal a named group in m_regEx for ParseCmds to fill it.
        /// </summary>
        public readonly List<ParseCfgParam> m_lsParams;

        private readonly string m_sDescription;
        public bool m_bFire = true;
        public CommandSet(string sReg, string desc)
        {

            // Multiline lets ^ and $ match at each line break and Singleline lets . span line
            // breaks, so one pattern can pick values out of a multi-line reply.
            m_regEx = new Regex(sReg, RegexOptions.Multiline | RegexOptions.Compiled
                                        | RegexOptions.Singleline
                                     | RegexOptions.CultureInvariant);

            m_lsParams = new List<ParseCfgParam>();
            m_sDescription = desc;

        }
        /// <summary>
        /// Copies each named group of one match into the parameter of the same name. A group that
        /// is absent or matched empty sets the parameter to null, so values from an earlier match
        /// do not carry over. Returns true when at least one parameter got a non-empty value:
        /// groups X="1.5" and Y="" give X set, Y null and a result of true.
        /// </summary>
        public bool ParseCmds(Match m)
        {
            bool ret = false;

            foreach (var p in m_lsParams)
            {
                var g = m.Groups[p.m_sName];
                if (!string.IsNullOrEmpty(g?.Value))
                {
                    p.Value = g.Value;
                    ret = true;
                }
                else
                    p.Value = null;
            }
            return ret;
        }
        /// <summary>
        /// Returns the value of the first parameter named s, which is null if its group did not
        /// match, or an empty string when no parameter has that name.
        /// </summary>
        public string FindParam(string s)
        {
            string sRet = "";
            foreach (var p in m_lsParams)
            {
                if (p.m_sName != s)
                    continue;
                sRet = p.Value;
                break;
            }
            return sRet;
        }
        public override string ToString()
        {
            return m_sDescription;
        }
    }

    public abstract class GenericCfg
    {
        protected List<string> m_cmdResponseList;
        public bool IsCommandsSent { get; set; }
        private bool m_bInitialised;
        public delegate void SendCmdDelegate(string sCmd, bool immediate);

        protected List<CommandSet> m_lsRegEx;// the regular expressions that parse the various sets of responses

        protected abstract void InitCommandResponses();
        protected abstract void ProcessCmd(CommandSet cmd);

        /// <summary>
        /// Runs once per instance. The lists are emptied or created before InitCommandResponses
        /// fills them, and the handler is registered with LodestarCfg only after that, so it is not
        /// offered lines before its command sets exist.
        /// </summary>
        public void Initialise()
        {
            if (m_bInitialised)
                return;
            if (m_lsRegEx != null)
                m_lsRegEx.Clear();
            else
                m_lsRegEx = new List<CommandSet>(10);
            if (m_cmdResponseList != null)
                m_cmdResponseList.Clear();
            else
                m_cmdResponseList = new List<string>();

            InitCommandResponses();

            LodestarCfg.Add(this);

            m_bInitialised = true;
        }

        /// <summary>
        /// Passes each stored command, lower-cased and with immediate false, to the delegate in
        /// list order. A null delegate returns without marking the commands as sent.
        /// </summary>
        public virtual void SendCommands(SendCmdDelegate p)
        {
            if (p == null)
                return;
            if (m_cmdResponseList == null)
                Initialise();
            if (m_cmdResponseList != null)
                foreach (var s in m_cmdResponseList)
                    p.Invoke(s.ToLower(), false);
            IsCommandsSent = true;

        }


        /// <summary>
        /// Tries the command sets in list order and stops at the first whose regex matches. Every
        /// match of that regex is parsed, but ProcessCmd runs only for matches that filled at least
        /// one parameter. The result is still true and the description is still updated even if
        /// none did.
        /// </summary>
        public virtual bool ParseMsg(string sMsg)
        {
            bool bRet = false;
            foreach (var c in m_lsRegEx) // look for something we want in the reponse from CLI
            {
                if (c.m_regEx.IsMatch(sMsg))
                {
                    foreach (Match m in c.m_regEx.Matches(sMsg)) // for every match to this regex
                    {
                        if(c.ParseCmds(m))
                            ProcessCmd(c);
                    }

                    bRet = true;

                    m_sDescription = c.ToString();
                    break;
                }
            }

            return bRet;
        }
        protected string m_sDescription = "";
        public override string ToString()
        {
            return m_sDescription;
        }
    }


    /// <summary>
    /// Holds static port and error-report references shared by all pages, plus the delegate types
    /// for the lever-arm list change event and the received-line event.
    /// </summary>
    public class GenericPage
    {
        public static ILodestar s_Port;

        public static IErrorReport s_Report;

        public delegate void PropertyChangedHandler();
        public delegate void ReceiveLine(string sLine);
    }

}
