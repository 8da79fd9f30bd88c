/*
 * Turns parsed telemetry for each navigation component into health levels on a Status object. Each
 * Update method stamps TimeAtUpdate and the telegram's time of validity, keeps the Status in
 * m_status, and then runs time and rejection checks that call SetReject or SetTimeOut on it.
 * Rejection fields are bit sets: GetBitPositions turns them into bit indexes, LookUpFailReason
 * maps each index to a DESCn constant from the rejection-bit defaults, and per-component settings
 * such as RejectLevel come from the StatusManager singleton. m_status and the three flags hold
 * only the current update, so calls on one instance must not overlap, while the CCA and COMMS
 * rejection queues keep their state across SPRINT updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.LodestarTime;
using Ixmebex.MessageParser;

namespace Ixmebex.UISprintConfiguration
{
    public class StatusLookup
    {
        /// <summary>
        /// Status being updated by the current call; every check method writes its level here, so
        /// it must be assigned before any of them run.
        /// </summary>
        private Status m_status;
        /// <summary>
        /// Time verdict of the current update; it is read only by CompileInformation, which turns
        /// it into a time-out level for TimeSynch.
        /// </summary>
        private bool m_timeOk;
        private bool m_rejectionOk;
        /// <summary>
        /// Set when the telegram's first parameter was not filled in; the BIST and ObSt checks then
        /// return true without writing a level.
        /// </summary>
        private bool m_bNotSet;
        /// <summary>
        /// Rejection queues keyed by component plus detail name, e.g. "COMMS" and "DESC3" give
        /// "COMMSDESC3", which is the same concatenation MoreThanWhateverFails builds from
        /// fail-reason names.
        /// </summary>
        private readonly Dictionary<string, RejectionQueue> m_dicRejections = new Dictionary<string, RejectionQueue>();

        public StatusLookup(IStatusManager manager)
        {
            // Only the CCA and COMMS sections are read; if a section is missing, no queues are
            // created for it.
            InitialiseBundle(manager, "CCA");
            InitialiseBundle(manager, "COMMS");
        }

        private void InitialiseBundle(IStatusManager manager, string component)
        {
            IDetailsBundle commsBundle = manager.GetStatusDetails(component);
            if (commsBundle == null)
                return;
            
            // RejectionQueues is a comma-separated list; each entry becomes one queue, and a
            // repeated entry makes Dictionary.Add throw.
            string[] details = commsBundle.GetDetail("RejectionQueues").Split(',');
            foreach (string detail in details)
            {
                m_dicRejections.Add(component+detail, new RejectionQueue(manager, component, detail));
            }
        }

        /// <summary>
        ///     Given parsed observation set the status for DVL
        /// </summary>
        /// <param name="iDvl">parser holding ssb message to status with</param>
        /// <param name="status">status being updated</param>
        public void UpdateDvlStatus(IDvlObservation iDvl, Status status)
        {
            status.TimeAtUpdate = DateTime.UtcNow;
            m_status = status;

            // TimeAtUpdate is wall-clock now, but the time of validity is the observation's own
            // timestamp once the LSTime clock is initialised.
            m_status.m_telegramTOV = LSTime.TimeObj.m_bInitialised ? iDvl.Timestamp : DateTime.UtcNow;
            
            m_timeOk = true;
            // A non-rejected observation is healthy straight away; a rejected one counts as
            // unhealthy only if its flags resolve to at least one described reason.
            m_rejectionOk = !iDvl.Rejected;

            if (iDvl.Rejected)
            {
                // BitConverter gives the flag bytes least significant first on a little-endian
                // machine, so position i is bit i of RejectionFlags; e.g. flags 0x12 give
                // positions 1 and 4.
                var rejections = GetBitPositions(new List<byte>(BitConverter.GetBytes(iDvl.RejectionFlags)), "");

                if (rejections.Count > 0)
                {
                    // Reasons are looked up in the OBSTDVL group; if none of the set bits has a
                    // description, the rejection is ignored and the status is reported healthy.
                    var failReason = LookUpFailReason(rejections, "OBSTDVL");
                    if (failReason.Count > 0)
                        m_status.SetReject(0, failReason, m_status.m_telegramTOV);
                    else
                        m_rejectionOk = true;
                }
                else
                {
                    m_rejectionOk = true;
                }
            }

            // Level 1 with description 0 is the healthy state that every check in this class
            // writes.
            if (m_rejectionOk)
                m_status.SetReject(1, 0, m_status.m_telegramTOV);
        }

        /// <summary>
        ///     Given parsed observation set the status for LBL
        /// </summary>
        /// <param name="msg">parser holding ssb message to status with</param>
        /// <param name="pCompStatus">status being updated</param>
        public void UpdateLblStatus(ILblObservation msg, Status pCompStatus)
        {
            // Unlike UpdateDvlStatus, this method resets all three per-update flags.
            m_timeOk = false;
            m_rejectionOk = false;
            m_bNotSet = false;

            pCompStatus.TimeAtUpdate = DateTime.UtcNow;
            m_status = pCompStatus;

            // LBL takes the observation's TimeTag directly, whatever the LSTime state.
            m_status.m_telegramTOV = msg.TimeTag;
            
            m_timeOk = true;
            m_rejectionOk = CheckLblRejection(msg.Reject);
            m_status.m_tag = msg.Address;
        }
        
        /// <summary>
        ///     Given the rejection bit field, work out the status
        /// </summary>
        /// <param name="rejectBits">The bits of the rejection field from the telegram</param>
        /// <returns>true, if the rejection reason is healthy</returns>
        private bool CheckLblRejection(long rejectBits)
        {
            // The raw bit field is stored on the status before any level is chosen.
            m_status.Reject = rejectBits;
            // Zero means no rejection and falls through to level 1 at the end.
            if (rejectBits > 0)
            {
                // All 8 bytes of the long are scanned, so positions 0 to 63 are possible.
                List<Constant> failReasons =
                    FetchReasons(new List<byte>(BitConverter.GetBytes(rejectBits)), "obStLBL");

                if (failReasons != null && failReasons.Count > 0)
                {
                    var ps = StatusManager.GetComponentStatusSingleton();
                    var details = ps.GetStatusDetails("LBL");
                    int rejectLevel = Convert.ToInt32(details.GetDetail("RejectLevel"));

                    // Precedence: a lone DESC1 gives level 1, any DESC14 or DESC15 gives level 2,
                    // and anything else gives the configured LBL RejectLevel. E.g. {DESC1, DESC14}
                    // gives 2 and {DESC3} gives RejectLevel; every one of these branches returns
                    // false.
                    if (failReasons.Count == 1 && failReasons[0].Name == "DESC1")
                    {
                        m_status.SetReject(1, failReasons, m_status.m_telegramTOV);
                    }
                    else if (failReasons.FirstOrDefault(x => x.Name == "DESC14") != null)
                    {
                        m_status.SetReject(2, failReasons, m_status.m_telegramTOV);
                    }
                    else if (failReasons.FirstOrDefault(x => x.Name == "DESC15") != null)
                    {
                        m_status.SetReject(2, failReasons, m_status.m_telegramTOV);
                    }
                    else
                    {
                        m_status.SetReject(rejectLevel, failReasons, m_status.m_telegramTOV);
                    }

                    return false;
                }

                // Bits were set but none resolved to a description, so the result is healthy;
                // SetReject is not called, so the previous level stays.
                return true;
            }
            m_status.SetReject(1, 0, m_status.m_telegramTOV);
            return true;
        }

        /// <summary>
        ///     Given parsed observation set the status
        /// </summary>
        /// <param name="parser">parser holding ssb message to status with</param>
        /// <param name="componentName">Name of the component this parser is for</param>
        /// <param name="pCompStatus">status to update</param>
        public void UpdateStatusOnObservation(ITelegramParser parser, string componentName, Status pCompStatus)
        {
            m_timeOk = false;
            m_rejectionOk = false;
            m_bNotSet = false;

            pCompStatus.TimeAtUpdate = DateTime.UtcNow;
            m_status = pCompStatus;

            // TimeSynch carries its own UTC in microseconds; other telegrams have their timeTag
            // converted by the LSTime clock, or use wall-clock now before that clock is
            // initialised.
            m_status.m_telegramTOV = componentName == "TimeSynch"
                ? LSTime.GetDateTimeFromMicroSecs(Convert.ToInt64(parser.GetParam("utcTime")))
                : (LSTime.TimeObj.m_bInitialised
                    ? LSTime.TimeObj.GetTeleTime(Convert.ToInt64(parser.GetParam("timeTag")))
                    : DateTime.UtcNow);

            // A component name not listed leaves both flags false and writes no level.
            switch (componentName)
            {
                case "SPRINT":
                case "AHRS":
                case "INS":
                    m_timeOk = true;
                    m_rejectionOk = CheckBISTRejection(parser, componentName);
                    break;

                case "USBL":
                case "GPS":
                case "Depth":
                case "SoundVelocity":
                case "ZeroVelocityUpdate":
                case "ZeroMeanDepth":
                case "ExternalPosition":
                case "DVL":
                    m_timeOk = true;
                    m_rejectionOk = CheckObStRejection(parser, componentName);
                    break;
                case "TimeSynch":
                    m_timeOk = CheckTimeSysTime(parser);
                    m_rejectionOk = CheckTimeSysStdDev(parser);
                    // Only TimeSynch goes through CompileInformation, which weighs the time
                    // verdict and the std-dev verdict against each other.
                    CompileInformation(componentName);
                    break;
            }
        }

        /// <summary>
        /// Sets the multi-DVL status from a single DVL's pass/fail ratio, copying that DVL's time
        /// of validity, descriptions and update time. E.g. with MaxFailPassRatio 3, a ratio of 4
        /// gives RejectLevel and a ratio of 3 gives level 1. With no DVL settings, it returns after
        /// stamping the times and sets no level.
        /// </summary>
        public void UpdateStatusOnObservation(int passFailRatio, Status multiDVL, Status singleDVL)
        {
            m_rejectionOk = false;
            m_bNotSet = false;
            m_timeOk = true;

            multiDVL.TimeAtUpdate = DateTime.UtcNow;
            m_status = multiDVL;
            m_status.m_telegramTOV = singleDVL.m_telegramTOV;

            var ps = StatusManager.GetComponentStatusSingleton();
            var details = ps.GetStatusDetails("DVL");
            if (details == null)
                return;

            var maxPassFailRatio = Convert.ToInt32(details.GetDetail("MaxFailPassRatio"));
            var errorLevel = Convert.ToInt32(details.GetDetail("RejectLevel"));

            if (passFailRatio > maxPassFailRatio)
            {
                m_rejectionOk = false;
                multiDVL.SetReject(errorLevel, singleDVL.m_rejectionDescriptions, singleDVL.m_updateTime);
            }
            else
            {
                multiDVL.SetReject(1, 0, singleDVL.m_updateTime);
            }
        }

        /// <summary>
        /// Each failed check takes its configured level and description and each passed check takes
        /// level 1; the higher level is written, and on a tie both are written. E.g. failed time
        /// with TimeLimitLevel 2 and a good std dev gives 2 over 1, so only SetTimeOut is called;
        /// if both pass, both are set to level 1 with description 0.
        /// </summary>
        private void CompileInformation(string messageType)
        {
            var ps = StatusManager.GetComponentStatusSingleton();
            var details = ps.GetStatusDetails(messageType);
            if (details == null)
                return;

            int tDesc = 0;
            int rDesc = 0;
            int tLvl = 0;
            int rLvl = 0;

            if (!m_bNotSet)
            {
                if (!m_timeOk)
                {
                    tLvl = Convert.ToInt32(details.GetDetail("TimeLimitLevel"));
                    tDesc = Convert.ToInt32(details.GetDetail("TimeLimitDesc"));
                }
                else
                    tLvl = 1;

                if (!m_rejectionOk)
                {
                    // TimeSynch's rejection verdict comes from its std-dev check, so it uses the
                    // StdDev settings instead of the Reject ones.
                    if (messageType == "TimeSynch")
                    {
                        rLvl = Convert.ToInt32(details.GetDetail("StdDevLevel"));
                        rDesc = Convert.ToInt32(details.GetDetail("StdDevDesc"));
                    }
                    else
                    {
                        rLvl = Convert.ToInt32(details.GetDetail("RejectLevel"));
                        rDesc = Convert.ToInt32(details.GetDetail("RejectDesc"));
                    }
                }
                else
                    rLvl = 1;
            }
            else
            {
                // When the telegram was not parsed, time stays at level 0 and the rejection is
                // forced to level 3 with the FailedToParse description.
                rLvl = 3;
                rDesc = Convert.ToInt32(details.GetDetail("FailedToParse"));
            }

            if (tLvl > rLvl)
                m_status.SetTimeOut(tLvl, tDesc, m_status.m_updateTime);
            else if (rLvl > tLvl)
                m_status.SetReject(rLvl, rDesc, m_status.m_telegramTOV);
            else
            {
                m_status.SetTimeOut(tLvl, tDesc, m_status.m_updateTime);
                m_status.SetReject(rLvl, rDesc, m_status.m_telegramTOV);
            }
        }

        /// <summary>
        /// Checks telegrams that have a single reject bit field and returns true when the result is
        /// healthy.
        /// </summary>
        private bool CheckObStRejection(ITelegramParser parser, string component)
        {
            var ps = StatusManager.GetComponentStatusSingleton();

            // An unset first parameter marks the telegram as not parsed, and no level is written
            // here.
            if (!parser.ParamList[0].m_bSet)
            {
                m_bNotSet = true;
                return true;
            }

            // No set bits means healthy; no component name is passed, so the INS bit rule does not
            // apply.
            if (GetBitPositions(parser.GetParamAsBytes("reject")).Count == 0)
            {
                m_status.SetReject(1, 0, m_status.m_telegramTOV);
                return true;
            }

            // Reasons come from the group named by the telegram's MessageName; null means the set
            // bits have no description, which is also treated as healthy.
            List<Constant> failReasons = GetFailReason(parser, component);

            if (failReasons == null)
            {
                m_status.SetReject(1, 0, m_status.m_telegramTOV);
                return true;
            }

            var details = ps.GetStatusDetails(component);
            int errorLevel = Convert.ToInt32(details.GetDetail("RejectLevel"));

            // A single DESC1 on LBL is lowered to level 1, but the method still returns false, as
            // for any other rejection.
            switch (failReasons.Count)
            {
                case 1:
                    if (component == "LBL" && failReasons[0].Name == "DESC1")
                        m_status.SetReject(1, failReasons, m_status.m_telegramTOV);
                    else
                        m_status.SetReject(errorLevel, failReasons, m_status.m_telegramTOV);
                    return false;

                default:
                    m_status.SetReject(errorLevel, failReasons, m_status.m_telegramTOV);
                    return false;
            }
        }

        /// <summary>
        /// Returns true when all BIST fields are clear or none of the set bits has a description;
        /// errorLevel stays 0 for a name other than the three handled here.
        /// </summary>
        private bool CheckBISTRejection(ITelegramParser parser, string lsComponent)
        {
            const int DEFAULT_ERRORLEVEL = 0;
            var errorLevel = DEFAULT_ERRORLEVEL;

            if (!parser.ParamList[0].m_bSet)
            {
                m_bNotSet = true;
                return true;
            }

            bool allHealthy = false;

            switch (lsComponent)
            {
                case "SPRINT":
                    // SPRINT is healthy only when IMU, Comms and CCA are all clear, and then every
                    // rejection queue records a pass.
                    if (GetBitPositions(parser.GetParamAsBytes("IMU")).Count == 0 &&
                        GetBitPositions(parser.GetParamAsBytes("Comms")).Count == 0 &&
                        GetBitPositions(parser.GetParamAsBytes("CCA")).Count == 0)
                    {
                        allHealthy = true;
                        RecordQueuePasses();
                    }
                    break;

                case "AHRS":
                    if (GetBitPositions(parser.GetParamAsBytes("AHRS")).Count == 0)
                    {
                        allHealthy = true;
                        break;
                    }
                    else
                        break;

                case "INS":
                    // Passing INS applies the rule that bits 4 and 5 count only when bit 1 is also
                    // set.
                    if (GetBitPositions(parser.GetParamAsBytes("AINS"), lsComponent).Count == 0)
                    {
                        allHealthy = true;
                        break;
                    }

                    break;
            }

            if (!allHealthy)
            {
                List<Constant> failReasons = GetFailReason(parser, lsComponent);
                if (failReasons != null)
                {
                    var ps = StatusManager.GetComponentStatusSingleton();
                    var details = ps.GetStatusDetails(lsComponent);
                    switch (lsComponent)
                    {
                        case "SPRINT":
                            // Each failing group adds levels and the highest wins; e.g.
                            // IMURejectLevel 2 plus a COMMS queue at 3 gives 3. With no matching
                            // group, the level is 0.
                            List<int> values = new List<int>();
                            if (CheckComponent(failReasons, "IMU"))
                            {
                                values.Add(Convert.ToInt32(details.GetDetail("IMURejectLevel")));
                            }

                            if (CheckComponent(failReasons, "COMMS"))
                            {
                                var commsLevel = Convert.ToInt32(details.GetDetail("CommsRejectLevel"));
                                // COMMS and CCA levels come from the rejection queues, plus the
                                // group's own level when a reason has no queue.
                                values.AddRange(MoreThanWhateverFails("COMMS", failReasons, commsLevel));
                            }

                            if (CheckComponent(failReasons, "CCA"))
                            {
                                var ccaLevel = Convert.ToInt32(details.GetDetail("CCARejectLevel"));
                                values.AddRange(MoreThanWhateverFails("CCA", failReasons, ccaLevel));
                            }

                            errorLevel = values.Count == 0 ? 0 : values.Max();
                            break;
                        case "INS":
                            errorLevel = Convert.ToInt32(details.GetDetail("RejectLevel"));
                            break;
                        case "AHRS":
                            errorLevel = Convert.ToInt32(details.GetDetail("RejectLevel"));
                            break;
                    }

                    if (failReasons.Count > 0)
                        m_status.SetReject(errorLevel, failReasons, m_status.m_telegramTOV);

                }
                else
                {
                    // Set bits without descriptions count as healthy and get the same queue passes
                    // as a clean SPRINT telegram.
                    allHealthy = true;
                    m_status.SetReject(1, 0, m_status.m_telegramTOV);
                    if (lsComponent == "SPRINT")
                        RecordQueuePasses();
                }
            }
            else
                m_status.SetReject(1, 0, m_status.m_telegramTOV);

            return allHealthy;
        }

        /// <summary>
        /// Updates every rejection queue for one telegram. All queues are primed, those named by
        /// component plus reason name are marked failed, and then all get SetPass, collecting the
        /// RejectLevel of each that HasFailed. A reason with no queue adds rejectLevel once, and
        /// queues of both CCA and COMMS are walked whichever component is passed.
        /// </summary>
        private IEnumerable<int> MoreThanWhateverFails(string component, IEnumerable<Constant> fails, int rejectLevel)
        {
            List<int> result = new List<int>();
            bool bUnknown = false;
            foreach (var obj in m_dicRejections.Values )
            {
                obj.Prime();
            }
            foreach (var fail in fails.Select(f => component + f.Name))
            {
                if (m_dicRejections.ContainsKey(fail))
                    m_dicRejections[fail].SetFail();
                else
                    bUnknown = true;
            }

            foreach (var item in m_dicRejections.Values)
            {
                item.SetPass();
                if (item.HasFailed())
                    result.Add(item.RejectLevel);
            }

            if (bUnknown)
                result.Add(rejectLevel);

            return result;
        }

        /// <summary>
        /// Primes and passes every queue, so a healthy SPRINT telegram counts as a pass for all of
        /// them.
        /// </summary>
        private void RecordQueuePasses()
        {
            foreach (var rq in m_dicRejections.Values)
            {
                rq.Prime();
                rq.SetPass();
            }
        }

        /// <summary>
        /// True if any reason's Component equals the query exactly; the comparison is
        /// case-sensitive.
        /// </summary>
        private static bool CheckComponent(IEnumerable<Constant> container, string query)
        {
            return container.Any(t => t.Component == query);
        }

        /// <summary>
        ///     Given original message and parser, check BCM message and get failure reasons
        /// </summary>
        /// <param name="parser">parser holding ssb message to check</param>
        /// <param name="component">Name of the component this parser is for</param>
        /// <returns>list of reason descriptions</returns>
        private static List<Constant> GetFailReason(ITelegramParser parser, string component)
        {
            // Returns null rather than an empty list when nothing resolves, and callers treat null
            // as healthy.
            var failReasons = new List<Constant>();

            switch (component)
            {
                // SPRINT collects reasons from its three BIST fields in the order IMU, Comms, CCA.
                case "SPRINT":
                    failReasons = AddReasons(parser, "IMU", failReasons);
                    failReasons = AddReasons(parser, "Comms", failReasons);
                    failReasons = AddReasons(parser, "CCA", failReasons);
                    break;

                case "AHRS":
                    failReasons = AddReasons(parser, "AHRS", failReasons);
                    break;

                case "INS":
                    failReasons = AddReasons(parser, "AINS", failReasons);
                    break;

                default:
                    // Other components have one reject field, looked up in the group named by the
                    // telegram's MessageName.
                    var bits = parser.GetParamAsBytes("reject");
                    var messageType = parser.GetParam("MessageName");
                    failReasons = FetchReasons(bits, messageType);
                    break;
            }

            return (failReasons == null || failReasons.Count == 0) ? null : failReasons;
        }

        /// <summary>
        /// Appends in place and returns the same list; a field with no resolved reasons adds
        /// nothing.
        /// </summary>
        private static List<Constant> AddReasons(ITelegramParser tp, string component, List<Constant> fails)
        {
            List<Constant> reasons = FetchReasons(tp.GetParamAsBytes(component), component);
            if (reasons != null)
                fails.AddRange(reasons);

            return fails;
        }

        private static List<Constant> FetchReasons(List<byte> lBytes, string subComponent)
        {
            // AINS fields are scanned with the INS bit rule.
            var failPositions = GetBitPositions(lBytes, subComponent == "AINS" ? "INS" : "");
            return failPositions.Count == 0 ? null : LookUpFailReason(failPositions, subComponent);
        }

        /// <summary>
        /// Bit i is read from byte i/8, bit i%8, least significant first; e.g. bytes {0x12} give
        /// positions 1 and 4. For INS, bits 4 and 5 count only if bit 1 is set, so {0x10} gives an
        /// empty list.
        /// </summary>
        private static List<int> GetBitPositions(List<byte> lBytes, string sComponentName = "")
        {
            var bytes = lBytes.ToArray();

            var failPositions = new List<int>();

            for (int i = 0; i < lBytes.Count * 8; i++)
            {
                bool fail = Convert.ToBoolean(GetBit(bytes, i));

                if(i == 4 || i == 5)
                {
                    if(sComponentName == "INS")
                    {
                        fail = fail && Convert.ToBoolean(GetBit(bytes, 1));
                    }
                }
                if (fail)
                    failPositions.Add(i);
            }

            return failPositions;
        }

        private static int GetBit(IReadOnlyList<byte> data, int pos)
        {
            int byteIdx = pos / 8;
            int bitIdx = pos % 8;

            return data[byteIdx] & (1 << bitIdx);
        }

        /// <summary>
        ///     Given original message and parser, check BCM message and get failure reasons
        /// </summary>
        /// <param name="failPositions">Container of the positions of bits in bit field</param>
        /// <param name="subComponent">Name of subComponent (field in the telegram) this parser is for</param>
        /// <returns>list of reason descriptions</returns>
        private static List<Constant> LookUpFailReason(IEnumerable<int> failPositions, string subComponent)
        {
            // Maps each position to the constant whose value is that position, drops the first
            // three characters of its name, and looks up "Desc" plus the rest; e.g. a constant
            // named ABC7 with value 4 turns bit 4 into DESC7. Unmatched positions are skipped, and
            // a missing Desc entry is created empty by FindByName and then filtered out.
            var rejections = UiSprintDefaults.GetRejectionBitSingleton();

            var failReasons = new List<Constant>();
            try
            {
                failReasons.AddRange(
                    failPositions.Select(pos => rejections.FindByValue(pos, subComponent))
                        .Where(p => p != null)
                        .Select(pc => pc.Name.Remove(0, 3))
                        .Select(xmlIndex => rejections.FindByName("Desc" + xmlIndex, subComponent))
                        .Where(d => !string.IsNullOrEmpty(d?.Value)));
            }
            catch
            {
                // Any exception, such as a name shorter than three characters, returns null
                // instead of a partial list.
                return null;
            }

            return failReasons;
        }

        /// <summary>
        ///     Given parser holding BCCPRes, parse it and judge it's time stamp
        /// </summary>
        /// <param name="parser">parser to use</param>
        /// <returns>true, if the time is still in time limit</returns>
        private static bool CheckTimeSysTime(ITelegramParser parser)
        {
            var ps = StatusManager.GetComponentStatusSingleton();
            var details = ps.GetStatusDetails("TimeSynch");

            if (details == null)
                return false;

            var timeLimit = Convert.ToInt32(details.GetDetail("TimeLimit"));

            var time = parser.I64GetParam("timeSinceUpdate");
            // timeSinceUpdate is divided by 1,000,000 before the comparison with TimeLimit. A
            // value equal to the limit still passes, and missing TimeSynch settings count as out
            // of time.
            time /= 1000000;

            return time <= timeLimit;
        }

        /// <summary>
        ///     Given parser holding BCCPRes, parse it and judge it's StdDev of t is standard
        /// </summary>
        /// <param name="parser">parser to use</param>
        /// <returns>true, if the StdDev is within limits</returns>
        private static bool CheckTimeSysStdDev(ITelegramParser parser)
        {
            var ps = StatusManager.GetComponentStatusSingleton();
            var details = ps.GetStatusDetails("TimeSynch");

            if (details == null)
                return false;

            var stdDevLimit = Convert.ToDouble(details.GetDetail("StdDevLimit"));

            var stdDev = parser.DGetParam("stdDev");

            // A std dev equal to the limit passes, and missing TimeSynch settings count as a
            // failure.
            return !(stdDev > stdDevLimit);
        }
    }
}
