/*
 * Keeps a single shared copy of the time-system settings and the latest clock readings, filled in
 * by parsing text replies and GPZDA feed lines from the Hub. The patterns for those messages are
 * registered once, through InitCommandResponses. Each incoming message then goes to ParseMsg,
 * which picks the first pattern that matches and hands its captured values to ProcessCmd.
 * ProcessCmd stores the values in fields, builds times through UpdateTime and raises the time,
 * ZDA-time, PPS and list-changed notifications for subscribers.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.PageInterfaces;
using Ixmebex.SystemPage;
using static Ixmebex.PageInterfaces.GenericPage;

/// <summary>
/// TimeCfg.cs - This class allows access and modification
/// to various Hub settings via a commuicator.
/// </summary>
/// 
namespace Ixmebex.TimePage
{
    public class TimeCfg : GenericCfg
    {
        /// <summary>
        /// Neither flag is read or written anywhere in this class; they are public so other code
        /// can set them.
        /// </summary>
        public bool m_bLogGpsRunning = false;
        public bool m_bAidingSet = false;

        /// <summary>
        /// Frequently used times
        /// </summary>
        public DateTime m_dtLsTime = DateTime.UtcNow;
        public DateTime m_dtZdaTime = DateTime.UtcNow;

        /// <summary>
        /// Data members
        /// </summary>
        public string m_sSource = "NONE";
        /// <summary>
        /// Until a reply is parsed, these defaults are what GetSourceIndex, GetPpsSequenceIndex and
        /// the other readers see.
        /// </summary>
        public string m_sZdaPort = "1";
        public string m_sPpsPort = "0";
        public string m_sPpsMode = "AFTER";
        public string m_sLatency = "0";
        public bool OutEnabled { get; private set; }
        public string PpsOutPort { get; private set; }
        public bool NrzEnabled { get; private set; }

        /// <summary>
        /// Staging strings shared by the LS and ZDA time paths; UpdateTime reads whichever values
        /// were written last, whichever path wrote them.
        /// </summary>
        private string m_sDay = "", m_sMonth = "", m_sYear = "";
        private string m_sHour = "", m_sMinute = "", m_sSecond = "";
        private string m_sLogList = "";
        /// <summary>
        /// Set when a PortId value matches this port, and cleared once the following LogList value
        /// has been stored.
        /// </summary>
        private bool m_bRecordLogList = false;

        /// <summary>
        /// Private ctor
        /// </summary>
        private TimeCfg()
        {
        }

        /// <summary>
        /// Returns a singleton of this class
        /// </summary>
        /// <returns></returns>
        private static TimeCfg s_config;
        /// <summary>
        /// The instance is created lazily on the first call and Initialise, from the base class,
        /// runs only that once; later calls return the same object.
        /// </summary>
        public static TimeCfg GetCfg()
        {
            if (s_config == null)
            {
                s_config = new TimeCfg();
                s_config.Initialise();
            }
            return s_config;
        }


        /// <summary>
        /// Event used for synchronising lists change
        /// </summary>
        private static event PropertyChangedHandler ListChangedEvent;
        public static void SubscribeToListChanged(PropertyChangedHandler ev)
        {
            ListChangedEvent += ev;
        }
        public static void UnsubscribeToListChanged(PropertyChangedHandler ev)
        {
            ListChangedEvent -= ev;
        }
        public static void FireListChanged()
        {
            // The null check avoids invoking an event that has no subscribers.
            if (ListChangedEvent != null)
                ListChangedEvent.Invoke();
        }
        private event PropertyChangedHandler TimeChangedEvent;
        public void SubscribeToTimeChanged(PropertyChangedHandler ev)
        {
            TimeChangedEvent += ev;
        }
        public void UnsubscribeToTimeChanged(PropertyChangedHandler ev)
        {
            TimeChangedEvent -= ev;
        }
        public void FireTimeChanged()
        {
            if (TimeChangedEvent != null)
                TimeChangedEvent.Invoke();
        }

        private event PropertyChangedHandler ZdaTimeChangedEvent;
        public void SubscribeToZdaTimeChanged(PropertyChangedHandler ev)
        {
            ZdaTimeChangedEvent += ev;
        }
        public void UnsubscribeToZdaTimeChanged(PropertyChangedHandler ev)
        {
            ZdaTimeChangedEvent -= ev;
        }
        public void FireZdaTimeChanged()
        {
            if (ZdaTimeChangedEvent != null)
                ZdaTimeChangedEvent.Invoke();
        }

        private event PropertyChangedHandler PpsChangedEvent;
        public void SubscribeToPpsChanged(PropertyChangedHandler ev)
        {
            PpsChangedEvent += ev;
        }
        public void UnsubscribeToPpsChanged(PropertyChangedHandler ev)
        {
            PpsChangedEvent -= ev;
        }
        public void FirePpsChanged()
        {
            if (PpsChangedEvent != null)
                PpsChangedEvent.Invoke();
        }

        /// <summary>
        /// Used by the communicator class to determine the
        /// lists of command responses.
        /// </summary>
        protected override void InitCommandResponses()
        {
            // Registration order matters because ParseMsg stops at the first pattern that matches
            // a message.
            InitSource();
            InitZdaPort();
            InitPpsPort();
            InitPpsMode();
            InitLatency();
            InitGpsZda();
            InitTimeSynchOutput();

            // Standard messages to send
            m_cmdResponseList.Add("trig list");
            m_cmdResponseList.Add("tsys list");
            m_cmdResponseList.Add("log list");
        }
        /// <summary>
        /// Parsing command responses
        /// </summary>
        private void InitSource()
        {
            CommandSet cs = new CommandSet("TSYS SOURCE (?<Source>\\w+)",
                "Time System source");
            cs.m_lsParams.Add(new ParseCfgParam("Source"));
            m_lsRegEx.Add(cs);
        }
        private void InitZdaPort()
        {
            CommandSet cs = new CommandSet("TSYS ZDA (?<ZdaPort>[0-9]+)",
                "Time System setting");
            cs.m_lsParams.Add(new ParseCfgParam("ZdaPort"));
            m_lsRegEx.Add(cs);
        }
        private void InitPpsPort()
        {
            // Captures a single digit, so a reply of "TSYS PPS 12" stores "1".
            CommandSet cs = new CommandSet("TSYS PPS (?<PpsPort>[0-9])",
                "Time System setting");
            cs.m_lsParams.Add(new ParseCfgParam("PpsPort"));
            m_lsRegEx.Add(cs);
        }
        private void InitPpsMode()
        {
            // Besides the three named modes a lone "-" is accepted; GetPpsSequenceIndex maps it to
            // 0, as it does BEFORE.
            CommandSet cs = new CommandSet("TSYS PPSMODE (?<PpsMode>(BEFORE)|(AFTER)|(TOA)|(-))",
                "Time System setting");
            cs.m_lsParams.Add(new ParseCfgParam("PpsMode"));
            m_lsRegEx.Add(cs);
        }
        private void InitLatency()
        {
            // The latency is kept as matched text, for example "-1.5", and is never converted to a
            // number here.
            CommandSet cs = new CommandSet("TSYS ZDALATENCY (?<Latency>[-+]?[0-9.]+)",
                "Time ZDA Latency setting");
            cs.m_lsParams.Add(new ParseCfgParam("Latency"));
            m_lsRegEx.Add(cs);
        }
        private void InitGpsZda()
        {
            CommandSet cs = new CommandSet(
                @":[0-9A-F]{12},\{\$GPZDA,(?<ZdaHour>[0-9]{2})(?<ZdaMin>[0-9]{2})" + 
                @"(?<ZdaSec>[0-9]{2}).00,(?<ZdaDay>[0-9]{2}).(?<ZdaMon>[0-9]{2})." + 
                @"(?<ZdaYear>[0-9]{4})", "GPZDA feed");
            cs.m_lsParams.Add(new ParseCfgParam("ZdaDay"));
            cs.m_lsParams.Add(new ParseCfgParam("ZdaMon"));
            cs.m_lsParams.Add(new ParseCfgParam("ZdaYear"));
            cs.m_lsParams.Add(new ParseCfgParam("ZdaHour"));
            cs.m_lsParams.Add(new ParseCfgParam("ZdaMin"));
            cs.m_lsParams.Add(new ParseCfgParam("ZdaSec"));
            // A matched feed line therefore does not raise ListChanged and makes ParseMsg return
            // false; subscribers learn of it through ZdaTimeChanged instead.
            cs.m_bFire = false;
            m_lsRegEx.Add(cs);
        }
        private void InitTimeSynchOutput()
        {
            // The port and NRZ parts are optional, so a bare "TSYS LSZDA 1" sets only the output
            // flag from captured text.
            CommandSet cs = new CommandSet("TSYS LSZDA (?<OutEnabled>0|1)( (?<PpsOutPort>[0-4]) (?<NrzEnabled>0|1))?",
                "Time Synch Output");
            cs.m_lsParams.Add(new ParseCfgParam("OutEnabled"));
            cs.m_lsParams.Add(new ParseCfgParam("PpsOutPort"));
            cs.m_lsParams.Add(new ParseCfgParam("NrzEnabled"));
            m_lsRegEx.Add(cs);

        }



        /// <summary>
        /// Parse the response from the FM/Hub.
        /// </summary>
        /// <param name="sMsg"></param>
        /// <returns></returns>
        public override bool ParseMsg(String sMsg)
        {
            bool bFired = false;

            // The patterns are not anchored, so a pattern counts as matched when it appears
            // anywhere in the message.
            foreach (CommandSet cs in m_lsRegEx)
            {
                if (cs.m_regEx.IsMatch(sMsg))
                {
                    // Every occurrence of the chosen pattern in the message is processed in order.
                    // Later values overwrite earlier ones.
                    foreach (Match match in cs.m_regEx.Matches(sMsg))
                    {
                        if (cs.ParseCmds(match))
                        {
                            ProcessCmd(cs);
                        }
                    }
                    // Only the first matching CommandSet decides the return value and the
                    // description; later patterns are never tried for this message.
                    bFired = cs.m_bFire;
                    m_sDescription = cs.ToString();
                    break;
                }
            }
            if (bFired)
                FireListChanged();

            return bFired;
        }
        protected override void ProcessCmd(CommandSet cs)
        {
            // Parameters are handled in the order they were registered, which is what the
            // Second/ZdaSec and PortId/LogList cases rely on.
            foreach (ParseCfgParam cp in cs.m_lsParams)
            {

                switch (cp.m_sName)
                {
                    case "Day":
                        m_sDay = cp.Value;
                        break;
                    case "Month":
                        m_sMonth = cp.Value;
                        break;
                    case "Year":
                        m_sYear = cp.Value;
                        break;
                    case "Hour":
                        m_sHour = cp.Value;
                        break;
                    case "Minute":
                        m_sMinute = cp.Value;
                        break;
                    case "Second":
                        m_sSecond = cp.Value;
                        // Seconds come last in this set, so the LS time is built only once all six
                        // staging fields have been written.
                        UpdateTime(ref m_dtLsTime, FireTimeChanged);
                        break;

                    case "ZdaDay":
                        m_sDay = cp.Value;
                        break;
                    case "ZdaMon":
                        m_sMonth = cp.Value;
                        break;
                    case "ZdaYear":
                        m_sYear = cp.Value;
                        // The ZDA params are registered Day, Mon, Year, Hour, Min, Sec. The time
                        // is therefore built at Sec, once all six fields hold this message's values.
                        break;
                    case "ZdaHour":
                        m_sHour = cp.Value;
                        break;
                    case "ZdaMin":
                        m_sMinute = cp.Value;
                        break;
                    case "ZdaSec":
                        m_sSecond = cp.Value;
                        // Builds the ZDA time from the staging fields and raises ZdaTimeChanged if
                        // the values form a valid date and time.
                        UpdateTime(ref m_dtZdaTime, FireZdaTimeChanged);
                        break;

                    case "Source":
                        // A null value leaves the previous source in place rather than clearing
                        // it.
                        if (cp.Value == null) break;
                        m_sSource = cp.Value;
                        break;

                    case "ZdaPort":
                        m_sZdaPort = cp.Value;
                        break;

                    case "PpsPort":
                        // Raises PpsChanged only on an actual change. Because the default is "0",
                        // a first reply of "0" raises nothing.
                        if (m_sPpsPort != cp.Value)
                        {
                            m_sPpsPort = cp.Value;
                            FirePpsChanged();
                        }
                        break;

                    case "PpsMode":
                        if (cp.Value == null) break;
                        m_sPpsMode = cp.Value;
                        break;

                    case "Latency":
                        if (cp.Value == null) break;
                        m_sLatency = cp.Value;
                        break;

                    case "PortId":
                        SystemCfg sc = SystemCfg.GetCfg();
                        // Lets only this port's log list be recorded; the next LogList value is
                        // kept and the flag is cleared.
                        if (cp.Value == sc.m_sThisPort)
                            m_bRecordLogList = true;
                        break;

                    case "LogList":
                        if (m_bRecordLogList)
                        {
                            m_sLogList = cp.Value;
                            m_bRecordLogList = false;
                        }
                        break;

                    case "OutEnabled":
                        // Any value other than "1", including an absent optional group, reads as
                        // false.
                        OutEnabled = cp.Value == "1";
                        break;

                    case "PpsOutPort":
                        PpsOutPort = cp.Value;
                        break;

                    case "NrzEnabled":
                        NrzEnabled = cp.Value == "1";
                        break;
                }
            }
        }
        /// <summary>
        /// The target is passed by ref so one routine can fill either m_dtLsTime or m_dtZdaTime.
        /// The handler runs only after a successful assignment.
        /// </summary>
        private void UpdateTime(ref DateTime dt, PropertyChangedHandler ev)
        {
            try
            {
                int nDay, nMonth, nYear;
                int nHour, nMinute, nSecond;

                // Any empty or non-numeric field abandons the update silently. dt keeps its value
                // and no event is raised.
                if (string.IsNullOrEmpty(m_sDay) ||
                    string.IsNullOrEmpty(m_sMonth) ||
                    string.IsNullOrEmpty(m_sYear) ||
                    string.IsNullOrEmpty(m_sHour) ||
                    string.IsNullOrEmpty(m_sMinute) ||
                    string.IsNullOrEmpty(m_sSecond) ||
                    !int.TryParse(m_sDay, out nDay) ||
                    !int.TryParse(m_sMonth, out nMonth) ||
                    !int.TryParse(m_sYear, out nYear) ||
                    !int.TryParse(m_sHour, out nHour) ||
                    !int.TryParse(m_sMinute, out nMinute) ||
                    !int.TryParse(m_sSecond, out nSecond)) return;

                // Times whose minute is negative are not applied, so dt keeps its last value for
                // that reading.
                if (nMinute < 0) return;

                // Out-of-range parts, such as month 13 or hour 25, make the DateTime constructor
                // throw; the catch below logs the exception and dt is left unchanged.
                dt = new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond);
                ev();
            }
            catch (Exception e)
            {
                // s_Report is checked for null first so the exception can still be swallowed when
                // no report sink is set.
                if (s_Report != null)
                    s_Report.LogMsg(e.ToString());
            }
        }
        
        /// <summary>
        /// Maps the source text to a list position: NONE gives 0, GPZDA gives 1 and GPZDA_1PPS
        /// gives 2. Any other text also falls back to 0.
        /// </summary>
        public int GetSourceIndex()
        {
            int nVal = 0;
            switch (m_sSource)
            {
                case "NONE":
                    nVal = 0;
                    break;
                case "GPZDA":
                    nVal = 1;
                    break;
                case "GPZDA_1PPS":
                    nVal = 2;
                    break;
            }
            return nVal;
        }
        /// <summary>
        /// Index order is BEFORE 0, TOA 1, AFTER 2. That is the order ConvertPpsSeq reverses, so
        /// ConvertPpsSeq(GetPpsSequenceIndex()) gives the lowercase mode.
        /// </summary>
        public int GetPpsSequenceIndex()
        {
            int nVal = 0;
            switch (m_sPpsMode)
            {
                case "BEFORE":
                    nVal = 0;
                    break;
                case "TOA":
                    nVal = 1;
                    break;
                case "AFTER":
                    nVal = 2;
                    break;
            }
            return nVal;
        }
        /// <summary>
        /// Ids outside 0 to 2 give an empty string.
        /// </summary>
        public string ConvertPpsSeq(int nId)
        {
            string sId = "";
            switch (nId)
            {
                case 0:
                    sId = "before";
                    break;
                case 1:
                    sId = "toa";
                    break;
                case 2:
                    sId = "after";
                    break;
            }
            return sId;
        }

        public bool IsLoggingGPS()
        {
            // A plain substring test, so any entry containing "GPS" counts. It is false until a
            // log list has been recorded, because the field starts empty.
            return m_sLogList.Contains("GPS");
        }
    }
}
