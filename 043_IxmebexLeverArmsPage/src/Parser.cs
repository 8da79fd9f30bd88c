/*
 * Recognises text responses that report lever arms, mounting angles and related sensor settings
 * (system, IMU, GPS, DVL, SUSBL, XPOS, pressure, SVS, LBL and INS), and sends each recognised line
 * to a lever arm configuration object. Each Init method builds a CommandSet from a regex and a
 * description, lists the regex's named groups as parameters, appends the set to m_lsRegEx and
 * usually records a lowercase command string in m_cmdResponseList. GetCfg hands out one shared
 * instance. ParseMsg tries the sets in the order they were registered and stops at the first set
 * whose pattern matches. It then picks a target lever arm from the LaNo group, applies the parsed
 * values to it and raises a single list-changed notification.
 */
using System.Text.RegularExpressions;
using Ixmebex.PageInterfaces;

namespace Ixmebex.LeverArmsPage
{
    /// <summary>
    /// Fills the m_lsRegEx and m_cmdResponseList lists it inherits from GenericCfg, and overrides
    /// ParseMsg and ProcessCmd so that all handling of matched responses happens in ParseMsg.
    /// </summary>
    public class Parser : GenericCfg
    {
        /// <summary>
        /// The shared instance, which stays null until the first call to GetCfg.
        /// </summary>
        private static Parser s_config;

        /// <summary>
        /// The constructor is protected, so outside code can only get an instance through GetCfg.
        /// </summary>
        protected Parser()
        {
        }
        /// <summary>
        /// Return the single parser configuration that defines all the data
        /// returned by responses to CAT
        /// </summary>
        public static new Parser GetCfg()
        {
            // Later calls return the cached instance without building it again, so the pattern
            // lists are only populated once per process.
            if (s_config != null)
            {
                return s_config;
            }
            // The instance is stored first and then initialised, so the object returned on the
            // first call has been through Initialise.
            s_config = new Parser();
            s_config.Initialise();
            return s_config;
        }

        /// <summary>
        /// The order of these calls is the order of m_lsRegEx, and ParseMsg takes the first set
        /// that matches. Keep a pattern that could also match another command's text ahead of the
        /// more general one. The SUSBL KFVPOS and quality sets, and the XPOS KFVPOS set, are not
        /// listed here because they are registered from inside the matching KFHPOS methods.
        /// </summary>
        protected override void InitCommandResponses()
        {
            InitLeverArmResp();
            InitMountingAngleResp();
            InitLodestarLA();
            InitLodestarMA();
            InitSusblLA();
            InitSusblTimeMode();
            InitXPOSLA();
            InitSusblTransponderFilter();
            InitSusblKFHPOS();
            InitXPOSKFHPOS();
            InitGpsLA();
            InitGPSQuality();
            InitPressLA();
            InitPressOffset();
            InitDvlLA();
            InitDvlMA();
            InitDvlScale();
            InitDvlLatency();
            InitDvlMinimumBeams();
            InitDvlTrigger();
            InitDvlOPFormat();
            InitDvlKalmanScaleFactor();
            InitDvlKalmanMountingAngle();
            InitSvsLA();
            InitSvsSalinity();
            InitSvsSoundSpeed();
            InitSvsType();
            InitLblLA();
            InitLblRange();
            InitAcousticScale();
        }

        private void InitLeverArmResp()
        {
            // LaNo here is a decimal number, so ParseMsg sends it to the numeric lookup branch.
            // The number class accepts digits, '.', 'e', '+' and '-'. For example, "SYS LA 3 0.5
            // -1.2 2e-1" gives LaNo 3, X 0.5, Y -1.2 and Z 2e-1.
            var cmdSet = new CommandSet("SYS LA (?<LaNo>[0-9]+)[ ]*(?<X>[0-9\\.e\\+\\-]+)[ ]*(?<Y>[0-9\\.e\\+\\-]+)[ ]*(?<Z>[0-9\\.e\\+\\-]+)",
                "Remote Point settings");
            // Each parameter name repeats a named group in the pattern above. The names must match
            // the group names exactly for the values to be found.
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("X"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Y"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Z"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("SYS LA");
        }

        private void InitMountingAngleResp()
        {
            // Unlike SYS LA, the three angles here must be separated by at least one space ([ ]+).
            // A numeric LaNo such as 2 goes through FindLeverArmFromId or Add in ParseMsg.
            var cmdSet = new CommandSet("SYS MA (?<LaNo>[0-9]+)[ ]*(?<A>[0-9\\.e\\+\\-]+)[ ]+(?<B>[0-9\\.e\\+\\-]+)[ ]+(?<C>[0-9\\.e\\+\\-]+)",
                "Remote Point settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("A"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("B"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("C"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("SYS MA");
        }

        private void InitSusblLA()
        {
            // An optional leading "//" is captured as Computed. LaNo is the fixed word SUSBL,
            // which selects the SUSBL case in ParseMsg. The line only matches if it ends its
            // triple with IMU or VEH, which is captured as ImuFrame.
            var cmdSet = new CommandSet("(?<Computed>//)?[ ]*(?<LaNo>SUSBL) LA " +
                "(?<X>[0-9\\.e\\+\\-]+)[ ]*(?<Y>[0-9\\.e\\+\\-]+)[ ]*(?<Z>[0-9\\.e\\+\\-]+)[ ]*" +
                "(?<ImuFrame>IMU|VEH)",
                "SUSBL Lever Arm settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("Computed"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("X"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Y"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Z"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("ImuFrame"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("susbl la");
        }

        private void InitXPOSLA()
        {
            // Same layout as the SUSBL lever arm. The literal XPOS in LaNo routes the values to
            // the XPOS lever arm.
            var cmdSet = new CommandSet("(?<Computed>//)?[ ]*(?<LaNo>XPOS) LA " +
                "(?<X>[0-9\\.e\\+\\-]+)[ ]*(?<Y>[0-9\\.e\\+\\-]+)[ ]*(?<Z>[0-9\\.e\\+\\-]+)[ ]*" +
                "(?<ImuFrame>IMU|VEH)",
                "External Position Lever Arm settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("Computed"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("X"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Y"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Z"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("ImuFrame"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("xpos la");
        }

        private void InitSusblTransponderFilter()
        {
            // The filter flag is a single 0 or 1, and the transponder number is optional. For
            // example, "SUSBL TPDR 1 12" gives flag 1 and number 12, while "SUSBL TPDR 0" leaves
            // the number group empty.
            var cmdSet = new CommandSet("(?<LaNo>SUSBL) TPDR (?<IsSusblFilterTransponder>[0-1])[ ]*(?<SusblTransponderNumber>[0-9]+)?[ ]*",
                "SUSBL Lever Arm settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("IsSusblFilterTransponder"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("SusblTransponderNumber"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("susbl tpdr");
        }

        /// <summary>
        /// Called only from InitSusblKFHPOS and adds no response string of its own. Because every
        /// separator is [ ]*, "INS SUSBL KFVPOS 0.3" and "INSSUSBLKFVPOS0.3" both match.
        /// </summary>
        private void InitSusblKFVPOS() {
            var cmdSet = new CommandSet("INS[ ]*(?<LaNo>SUSBL)[ ]*KFVPOS[ ]*(?<SusblVQuality>[0-9\\.e\\+\\-]+)?[ ]*",
                   "SUBSL Vertical MRMS");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("SusblVQuality"));
            m_lsRegEx.Add(cmdSet);
        }

        private void InitSusblKFHPOS()
        {
            // The quality value is optional, so a bare "INS SUSBL KFHPOS" still matches and is
            // routed to the SUSBL lever arm.
            var cmdSet = new CommandSet("INS[ ]*(?<LaNo>SUSBL)[ ]*KFHPOS[ ]*(?<SusblHQuality>[0-9\\.e\\+\\-]+)?[ ]*",
                   "SUBSL Horizontal MRMS");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("SusblHQuality"));
            m_lsRegEx.Add(cmdSet);
            // Registering the vertical and min/max quality sets here places them directly after
            // the horizontal set in m_lsRegEx. The single "ins susbl" response string then covers
            // all four sets.
            InitSusblKFVPOS();
            InitSusblKFQuality();
            m_cmdResponseList.Add("ins susbl");
        }

        private void InitSusblTimeMode()
        {
            // The value is one of AUTO, TTAG or TOA, or is absent. The word TSOURCE must have at
            // least one space on each side.
            var cmdSet = new CommandSet("(?<LaNo>SUSBL)[ ]+TSOURCE[ ]+(?<SusblTimeOfValiditySource>AUTO|TTAG|TOA)?[ ]*",
               "SUBSL time of validity source");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("SusblTimeOfValiditySource"));
            m_lsRegEx.Add(cmdSet);

            // The latency value is optional, and LaNo again routes it to the SUSBL lever arm.
            var cmdLatency = new CommandSet("(?<LaNo>SUSBL)[ ]+LATENCY[ ]+(?<SusblLatency>[0-9\\.e\\+\\-]+)?[ ]*",
                 "SUBSL latency");
            cmdLatency.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdLatency.m_lsParams.Add(new ParseCfgParam("SusblLatency"));
            m_lsRegEx.Add(cmdLatency);

            // The limit value is optional, so "SUSBL TSYNCSDLIM" alone still matches.
            var cmdlimit = new CommandSet("(?<LaNo>SUSBL)[ ]+TSYNCSDLIM[ ]+(?<SusblTimeSystemSdLimit>[0-9\\.e\\+\\-]+)?[ ]*",
             "SUBSL maximum accepted time system SD limit");
            cmdlimit.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdlimit.m_lsParams.Add(new ParseCfgParam("SusblTimeSystemSdLimit"));
            m_lsRegEx.Add(cmdlimit);
            // One response string is added for each of the three SUSBL sets registered above, in
            // the same order.
            m_cmdResponseList.Add("susbl tsource");
            m_cmdResponseList.Add("susbl latency");
            m_cmdResponseList.Add("susbl tsyncsdlim");
        }

        /// <summary>
        /// Called only from InitXPOSKFHPOS. It mirrors the SUSBL vertical pattern, with LaNo fixed
        /// to XPOS.
        /// </summary>
        private void InitXPOSKFVPOS() {
            var cmdSet = new CommandSet("INS[ ]*(?<LaNo>XPOS)[ ]*KFVPOS[ ]*(?<XposVerticalQuality>[0-9\\.e\\+\\-]+)?[ ]*",
                   "XPOS Vertical MRMS");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("XposVerticalQuality"));
            m_lsRegEx.Add(cmdSet);
        }

        private void InitXPOSKFHPOS()
        {
            var cmdSet = new CommandSet("INS[ ]*(?<LaNo>XPOS)[ ]*KFHPOS[ ]*(?<XposHorizontalQuality>[0-9\\.e\\+\\-]+)?[ ]*",
                   "XPOS Horizontal MRMS");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("XposHorizontalQuality"));
            m_lsRegEx.Add(cmdSet);
            // Registers the vertical set right after the horizontal one; the single "ins xpos"
            // string covers both.
            InitXPOSKFVPOS();
            m_cmdResponseList.Add("ins xpos");
        }

        private void InitSusblKFQuality()
        {
            // Both the value and the enable flag are optional. The flag allows one or more 0/1
            // characters. For example, "INS SUSBL KFQMIN 2.5 1" gives minimum 2.5 with enabled 1.
            var cmdMin = new CommandSet("INS[ ]*(?<LaNo>SUSBL)[ ]*KFQMIN[ ]*(?<SusblQualityMinimum>[0-9\\.e\\+\\-]+)?[ ]*(?<SusblQualityMinimumEnabled>[0-1]+)?[ ]*",
                   "SUBSL Quality");
            cmdMin.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdMin.m_lsParams.Add(new ParseCfgParam("SusblQualityMinimum"));
            cmdMin.m_lsParams.Add(new ParseCfgParam("SusblQualityMinimumEnabled"));
            m_lsRegEx.Add(cmdMin);

            // Same layout as KFQMIN, for the maximum and its enable flag.
            var cmdMax = new CommandSet("INS[ ]*(?<LaNo>SUSBL)[ ]*KFQMAX[ ]*(?<SusblQualityMaximum>[0-9\\.e\\+\\-]+)?[ ]*(?<SusblQualityMaximumEnabled>[0-1]+)?[ ]*",
                   "SUBSL Quality");
            cmdMax.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdMax.m_lsParams.Add(new ParseCfgParam("SusblQualityMaximum"));
            cmdMax.m_lsParams.Add(new ParseCfgParam("SusblQualityMaximumEnabled"));
            m_lsRegEx.Add(cmdMax);
        }

        private void InitAcousticScale()
        {
            // This set has no LaNo group, so ParseMsg applies its value to the SYSTEM lever arm.
            var cmdSet = new CommandSet("INS[ ]*KFACOUQSCALE[ ]*(?<InsAcousticScale>[0-9\\.e\\+\\-]+)?[ ]*",
               "INS Acoustic Scale");
            cmdSet.m_lsParams.Add(new ParseCfgParam("InsAcousticScale"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("ins kfacouqscale");
        }

        private void InitGpsLA()
        {
            var cmdSet = new CommandSet("(?<Computed>//)?[ ]*(?<LaNo>GPS) LA " +
                "(?<X>[0-9\\.e\\+\\-]+)[ ]*(?<Y>[0-9\\.e\\+\\-]+)[ ]*(?<Z>[0-9\\.e\\+\\-]+)[ ]*" +
                "(?<ImuFrame>IMU|VEH)",
                "GPS Lever Arm settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("Computed"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("X"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Y"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Z"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("ImuFrame"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("gps la");
        }

        private void InitGPSQuality()
        {
            // Each quality limit is exactly one digit. For example, "GPS QUALITY 1 4" gives
            // minimum 1 and maximum 4.
            var cmd = new CommandSet("(?<LaNo>GPS) QUALITY" +
                "[ ]*(?<GpsQualityMin>[0-9])" +
                "[ ]*(?<GpsQualityMax>[0-9])",
                "GPS Quality settings");
            cmd.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmd.m_lsParams.Add(new ParseCfgParam("GpsQualityMin"));
            cmd.m_lsParams.Add(new ParseCfgParam("GpsQualityMax"));
            m_lsRegEx.Add(cmd);
            m_cmdResponseList.Add("gps quality");
        }

        private void InitPressLA()
        {
            var cmdSet = new CommandSet("(?<Computed>//)?[ ]*(?<LaNo>PRESS) LA " +
                "(?<X>[0-9\\.e\\+\\-]+)[ ]*(?<Y>[0-9\\.e\\+\\-]+)[ ]*(?<Z>[0-9\\.e\\+\\-]+)[ ]*" +
                "(?<ImuFrame>IMU|VEH)",
                "Pressure Lever Arm settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("Computed"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("X"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Y"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Z"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("ImuFrame"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("press la");
        }

        private void InitPressOffset()
        {
            // The offset needs exactly one space before it and goes to the PRESS lever arm.
            var cmd = new CommandSet("(?<LaNo>PRESS) OFFSET (?<Offset>[0-9\\.e\\+\\-]+)",
               "Pressure Offset settings");
            cmd.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmd.m_lsParams.Add(new ParseCfgParam("Offset"));
            m_lsRegEx.Add(cmd);
            m_cmdResponseList.Add("press offset");
        }

        private void InitDvlLA()
        {
            var cmdSet = new CommandSet("(?<Computed>//)?[ ]*(?<LaNo>DVL) LA " +
                "(?<X>[0-9\\.e\\+\\-]+)[ ]*(?<Y>[0-9\\.e\\+\\-]+)[ ]*(?<Z>[0-9\\.e\\+\\-]+)[ ]*" +
                "(?<ImuFrame>IMU|VEH)",
                "DVL Lever Arm settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("Computed"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("X"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Y"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Z"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("ImuFrame"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("dvl la");
        }

        private void InitDvlMA()
        {
            // The DVL mounting angle uses the same layout as the lever arm patterns, but captures
            // A, B and C instead of X, Y and Z.
            var cmdSet = new CommandSet("(?<Computed>//)?[ ]*(?<LaNo>DVL) MA " +
                "(?<A>[0-9\\.e\\+\\-]+)[ ]*(?<B>[0-9\\.e\\+\\-]+)[ ]*(?<C>[0-9\\.e\\+\\-]+)[ ]*" +
                "(?<ImuFrame>IMU|VEH)",
                "DVL Mounting Angle settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("Computed"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("A"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("B"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("C"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("ImuFrame"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("dvl ma");
        }

        private void InitDvlScale()
        {
            // This character class includes a space, so the captured value runs on over any spaces
            // and later numbers. For example, "DVL SFERROR 0.1 0.2" captures "0.1 0.2" as one
            // value.
            var cmdSet = new CommandSet("(?<LaNo>DVL) SFERROR (?<DvlScaleFactor>[0-9\\.e\\+\\- ]+)",
               "DVL Scale Factor Error settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("DvlScaleFactor"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("dvl sferror");
        }

        private void InitDvlLatency()
        {
            // As with SFERROR, spaces are part of the class, so the captured latency can contain
            // spaces.
            var cmdSet = new CommandSet("(?<LaNo>DVL) LATENCY (?<DvlLatency>[0-9\\.e\\+\\- ]+)",
               "DVL Latency settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("DvlLatency"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("dvl latency");
        }

        private void InitDvlMinimumBeams()
        {
            // The beam count is one digit, and the boost value is optional and may contain spaces.
            // For example, "DVL MINBEAMS 3 1.5" gives 3 beams and boost "1.5".
            var cmdSet = new CommandSet("(?<LaNo>DVL) MINBEAMS (?<DvlMinimumBeams>[0-9])[ ]*(?<DvlBoost>[0-9\\.e\\+\\- ]+)?",
                "DVL Minimum Beams");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("DvlMinimumBeams"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("DvlBoost"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("dvl minbeams");
        }

        private void InitDvlKalmanScaleFactor()
        {
            // The words INS, DVL and KFSF must be separated by single spaces. The RMS value is
            // required, while the time constant is optional and may take in spaces.
            var cmdSet = new CommandSet("INS (?<LaNo>DVL) KFSF (?<DvlKalmanScaleFactorRms>[0-9\\.e\\+\\-]+)[ ]*(?<DvlKalmanScaleFactorTc>[0-9\\.e\\+\\- ]+)?",
                "DVL Kalman Scale Factor");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("DvlKalmanScaleFactorRms"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("DvlKalmanScaleFactorTc"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("ins dvl kfsf");
        }

        private void InitDvlKalmanMountingAngle()
        {
            // Same layout as KFSF, for the mounting-angle RMS and its optional time constant.
            var cmdSet = new CommandSet("INS (?<LaNo>DVL) KFMA (?<DvlKalmanMountingAngleRms>[0-9\\.e\\+\\-]+)[ ]*(?<DvlKalmanMountingAngleRmsTc>[0-9\\.e\\+\\- ]+)?",
                "DVL Kalman Mounting Angle");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("DvlKalmanMountingAngleRms"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("DvlKalmanMountingAngleRmsTc"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("ins dvl kfma");
        }

        private void InitDvlTrigger()
        {
            // The port is uppercase letters and digits only, so a lowercase port name does not
            // match.
            var cmdSet = new CommandSet("(?<LaNo>DVL) TRIG (?<TriggerPort>[0-9A-Z]+)",
               "DVL Trigger settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("TriggerPort"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("dvl trig");
        }

        private void InitDvlOPFormat()
        {
            // The format is letters only; digits or punctuation end the capture.
            var cmdSet = new CommandSet("(?<LaNo>DVL) OPFORMAT (?<DvlOpFormat>[A-Za-z]+)",
               "DVL Output Format Settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("DvlOpFormat"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("dvl opformat");
        }

        private void InitSvsLA()
        {
            var cmdSet = new CommandSet("(?<Computed>//)?[ ]*(?<LaNo>SVS) LA " +
                "(?<X>[0-9\\.e\\+\\-]+)[ ]*(?<Y>[0-9\\.e\\+\\-]+)[ ]*(?<Z>[0-9\\.e\\+\\-]+)[ ]*" +
                "(?<ImuFrame>IMU|VEH)",
                "SVS Lever Arm settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("Computed"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("X"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Y"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Z"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("ImuFrame"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("svs la");
        }

        private void InitSvsSalinity()
        {
            // LaNo captures INS here, so ParseMsg applies salinity to the INS lever arm, as it
            // does for SVS lines.
            var cmdSet = new CommandSet("(?<LaNo>INS) XSAL (?<Salinity>[0-9\\.e\\+\\-]+)",
               "SVS Salinity settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Salinity"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("ins xsal");
        }

        private void InitSvsSoundSpeed()
        {
            // Sound speed is also routed to the INS lever arm through the literal INS in LaNo.
            var cmdSet = new CommandSet("(?<LaNo>INS) XSV (?<SoundSpeed>[0-9\\.e\\+\\-]+)",
               "SVS Speed settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("SoundSpeed"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("ins xsv");
        }

        private void InitSvsType()
        {
            // Only the five listed type words match. LaNo SVS is mapped to the INS lever arm in
            // ParseMsg.
            var cmdSet = new CommandSet("(?<LaNo>SVS) TYPE (?<SvsType>(VALEPORT)|(PSONSS)|(MANUAL)|(AUTO)|(NONE))",
               "SVS Type");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("SvsType"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("svs type");
        }

        private void InitLodestarLA()
        {
            // IMU LA -1.1 2.5 3.3(radio)
            var cmdSet = new CommandSet("IMU LA (?<X>[0-9\\.e\\+\\-]+)[ ]*(?<Y>[0-9\\.e\\+\\-]+)[ ]*(?<Z>[0-9\\.e\\+\\-]+)",
                "SPRINT Lever Arm settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("X"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Y"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Z"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("imu la");

        }

        private void InitLodestarMA()
        {
            // IMU MA 1.1 -2.2 3.3(IMU)
            var cmdSet = new CommandSet("IMU MA (?<A>[0-9\\.e\\+\\-]+)[ ]+(?<B>[0-9\\.e\\+\\-]+)[ ]+(?<C>[0-9\\.e\\+\\-]+)",
                "SPRINT Mounting Angle settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("A"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("B"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("C"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("imu ma");
        }

        private void InitLblLA()
        {
            // The optional "//" prefix and the IMU/VEH frame follow the same rules as the other
            // sensor lever arm patterns.
            var cmdSet = new CommandSet("(?<Computed>//)?[ ]*(?<LaNo>LBL) LA " +
                "(?<X>[0-9\\.e\\+\\-]+)[ ]*(?<Y>[0-9\\.e\\+\\-]+)[ ]*(?<Z>[0-9\\.e\\+\\-]+)[ ]*" +
                "(?<ImuFrame>IMU|VEH)",
                "LBL Lever Arm settings");
            cmdSet.m_lsParams.Add(new ParseCfgParam("Computed"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("X"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Y"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("Z"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("ImuFrame"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("lbl la");

        }

        private void InitLblRange()
        {
            // The four fields are separated by single spaces. The two range limits cannot carry a
            // sign, while the rate and prediction error may contain '-'. For example, "LBL RANGE 5
            // 3000 -1 10" gives minimum 5, maximum 3000, rate -1 and error 10.
            var cmdSet = new CommandSet("(?<LaNo>LBL) RANGE (?<MinimumLblRange>[0-9.]+) (?<MaximumLblRange>[0-9.]+) (?<MaximumLblRangeRate>[0-9.-]+) (?<MaximumLblRangePredictionError>[0-9.-]+)",
                "LBL Range");
            cmdSet.m_lsParams.Add(new ParseCfgParam("LaNo"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("MinimumLblRange"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("MaximumLblRange"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("MaximumLblRangeRate"));
            cmdSet.m_lsParams.Add(new ParseCfgParam("MaximumLblRangePredictionError"));
            m_lsRegEx.Add(cmdSet);
            m_cmdResponseList.Add("lbl range");

        }

        /// <summary>
        /// Returns true when any registered pattern occurs in sMsg. Only the first matching
        /// CommandSet in registration order is used, even if later sets would also match.
        /// </summary>
        public override bool ParseMsg(string sMsg)
        {
            bool bFound = false;

            // Go through all the regular expressions for various catagories of parser objects
            foreach (CommandSet cmd in m_lsRegEx)
            {
                // Checking IsMatch first means Matches is only enumerated for the set that claims
                // the message.
                if (cmd.m_regEx.IsMatch(sMsg))
                {
                    // Could be more than one match on a line (i.e. for board parameters list)
                    foreach (Match m in cmd.m_regEx.Matches(sMsg))
                    {
                        // Only matches that ParseCmds accepts go on to select and update a lever
                        // arm; a rejected match is skipped silently.
                        if (cmd.ParseCmds(m))
                        {
                            string laNoStr = cmd.FindParam("LaNo");
                            bool bIsImu = LeverArmCfg.IsImu(cmd);

                            LeverArmCfg specificLa;
                            // Of the registered sets, the ones with no LaNo parameter are IMU LA,
                            // IMU MA and INS KFACOUQSCALE, and they land on the SYSTEM lever arm.
                            if (string.IsNullOrEmpty(laNoStr))                      // SYS LA Command, special case
                            {
                                specificLa = LeverArmCfg.GetSpecificLeverArm(LeverArms.SYSTEM, bIsImu);
                            }
                            else
                            {
                                // Text labels map to fixed lever arms. SVS and INS share the INS
                                // lever arm. Any other label is treated as a numeric id.
                                switch (laNoStr)
                                {
                                    case "GPS":
                                        specificLa = LeverArmCfg.GetSpecificLeverArm(LeverArms.GPS, bIsImu);
                                        break;
                                    case "SUSBL":
                                        specificLa = LeverArmCfg.GetSpecificLeverArm(LeverArms.SUSBL, bIsImu);
                                        break;
                                    case "PRESS":
                                        specificLa = LeverArmCfg.GetSpecificLeverArm(LeverArms.PRESS, bIsImu);
                                        break;
                                    case "DVL":
                                        specificLa = LeverArmCfg.GetSpecificLeverArm(LeverArms.DVL, bIsImu);
                                        break;
                                    case "LBL":
                                        specificLa = LeverArmCfg.GetSpecificLeverArm(LeverArms.LBL, bIsImu);
                                        break;
                                    case "SVS":
                                    case "INS":
                                        specificLa = LeverArmCfg.GetSpecificLeverArm(LeverArms.INS, bIsImu);
                                        break;
                                    case "XPOS":
                                        specificLa = LeverArmCfg.GetSpecificLeverArm(LeverArms.XPOS, bIsImu);
                                        break;
                                    default:
                                        {
                                            // Only the SYS LA and SYS MA patterns produce a
                                            // numeric LaNo. For example, "SYS LA 7 ..." gives id
                                            // 7. Convert.ToByte throws OverflowException for
                                            // values above 255, such as "300".
                                            byte laNo = System.Convert.ToByte(cmd.FindParam("LaNo"));

                                            // An existing lever arm with this id is reused.
                                            // Otherwise Add creates one, so a second line for the
                                            // same id updates the same object.
                                            specificLa = LeverArmCfg.FindLeverArmFromId(laNo);
                                            if (specificLa == null)
                                            {
                                                // If there aren't already Lever Arm objects for this LA, create them
                                                specificLa = LeverArmCfg.Add(laNo);
                                            }
                                        }
                                        break;
                                }
                            }
                            // If no lever arm was found or created, the parsed values are dropped.
                            if (specificLa != null)
                            {
                                specificLa.SetParams(cmd);
                            }
                        }
                    }
                    // The description and the found flag are set once the set's pattern matched,
                    // even if ParseCmds rejected every match. The break then stops the search at
                    // this set.
                    m_sDescription = cmd.ToString();
                    bFound = true;
                    break;
                }
            }
            if (bFound)
            {
                // The notification fires once per message, however many matches on the line
                // updated lever arms.
                LeverArmCfg.FireListChanged();
            }
            // False means no pattern occurred in the message; nothing was updated and no
            // notification was raised.
            return bFound;
        }

        /// <summary>
        /// All the work of applying a match is done inside ParseMsg, so this override does nothing.
        /// </summary>
        protected override void ProcessCmd(CommandSet cmd)
        {
            // Nothing to do here
        }
    }
}
