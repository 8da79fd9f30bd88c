/*
 * Merges several fault sources for one component (communication, checksum, rejection, message
 * timeout and update timeout) into a single StatusLevel and description code. Callers feed each
 * source through its Set method and then call UpdateCriticalStatus. That method picks the worst
 * source, names it in m_criticalFeature, chooses PC or LodestarTime time and sets
 * m_bStatusHasChanged. The checksum, timeout and rejection setters ignore input while ComLevel is
 * 2 or more, so those sources keep their values until communication recovers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.LodestarTime;

namespace Ixmebex.UISprintConfiguration
{
    [Serializable]
    public class Status
    {
        /// <summary>
        /// Holds the code of whichever source UpdateCriticalStatus last selected; each source also
        /// keeps its own code in the fields below.
        /// </summary>
        public int m_descriptionCode;
        private int m_timeoutDescriptionCode;
        private int m_rejectedDescriptionCode;
        private int m_commFailDescriptionCode;
        private int m_updateTimeOutDescriptionCode;
        protected int m_checksumErrorDescriptionCode;

        /// <summary>
        /// Set when a rejection arrives as a list of texts; the single-code SetReject clears it
        /// again.
        /// </summary>
        public bool m_bUseSpecialRejectionDescriptions;
        public bool m_bStatusHasChanged;
        public bool m_bUsePCTime;
        private bool m_bInsNotInUse;
        public List<string> m_rejectionDescriptions;
        private List<string> m_oldRejectionDescriptions;
        public object m_tag;

        #region Public

        public int StatusLevel { get; protected set; }
        public long Reject { get; set; }
        /// <summary>
        /// Set by the first SetReject call, and by LogStatus on its first sample, so that the first
        /// rejection stamps m_updateTime even if its values are then ignored.
        /// </summary>
        protected bool Initialised { get; set; }
        public DateTime m_updateTime = DateTime.MinValue;
        public string m_componentName = "";
        #endregion
    
        #region Constructors

        /// <summary>
        /// Raises the connection to level 3 through SetConnectionStatus, which also looks up the
        /// matching description. The parameterless constructor leaves ComLevel at 1.
        /// </summary>
        public Status(string name)
        {
            m_componentName = name;
            SetConnectionStatus(m_componentName, 3);
        }

        public Status()
        {
        }

        #endregion
    
        #region Public Methods

        /// <summary>
        /// Repeating the current level returns at once. A level equal to the bundle's ComFailLevel
        /// or ConnectingLevel takes ComFailDesc or ConnectingDesc, any level below 2 clears the
        /// code to 0, and other levels keep the old code. Example: with ComFailLevel 3, calling
        /// with 3 loads ComFailDesc, and calling with 1 afterwards resets the code to 0.
        /// </summary>
        public void SetConnectionStatus( string name, int lvl)
        {
            if (lvl == ComLevel) return;

            ComLevel = lvl;
            IDetailsBundle details = StatusManager.GetComponentStatusSingleton()?.GetStatusDetails(name);
            if (details != null)
            {
                if (lvl == Convert.ToInt32(details.GetDetail("ComFailLevel")))
                {
                    m_commFailDescriptionCode = Convert.ToInt32(details.GetDetail("ComFailDesc"));
                }
                else 
                    if (lvl == Convert.ToInt32(details.GetDetail("ConnectingLevel")))
                    {
                        m_commFailDescriptionCode = Convert.ToInt32(details.GetDetail("ConnectingDesc"));
                    }
            }
            if (lvl < 2)
            {
                m_commFailDescriptionCode = 0;
            }
        }

        /// <summary>
        /// Ignored during a communication failure (ComLevel 2 or more), for level 0, or when both
        /// level and code repeat. Otherwise the call records them and stamps the update time, and
        /// only a later call with level 1 brings the level back down.
        /// </summary>
        public void SetChecksumError(int lvl, int descriptionCode, DateTime telegramTime)
        {
            if (ComLevel >= 2 || lvl == 0 ||
                (lvl == m_checksumErrorLevel && descriptionCode == m_checksumErrorDescriptionCode)) return;

            m_checksumErrorLevel = lvl;
            m_checksumErrorDescriptionCode = descriptionCode;
            m_updateTime = telegramTime;
        }

        /// <summary>
        /// Uses the same gate as SetChecksumError, so the previous timeout level stays unchanged
        /// during a communication failure.
        /// </summary>
        public void SetTimeOut(int level, int descriptionCode, DateTime telegramTime)
        {
            if (ComLevel >= 2 || level == 0 || (level == TimeoutLevel && descriptionCode == m_timeoutDescriptionCode))
                return;

            TimeoutLevel = level;
            m_timeoutDescriptionCode = descriptionCode;

            m_updateTime = telegramTime;
        }

        /// <summary>
        /// Unlike the other setters, this one takes no time and leaves m_updateTime alone.
        /// </summary>
        public void SetUpdateTimeOut(int level, int descriptionCode)
        {
            if (ComLevel >= 2 || level == 0 ||
                (level == UpdateTimeoutLevel && descriptionCode == m_updateTimeOutDescriptionCode)) return;

            UpdateTimeoutLevel = level;
            m_updateTimeOutDescriptionCode = descriptionCode;
        }

        /// <summary>
        /// The list is cleared before the ComLevel gate, so level 1 with code 0 empties it even
        /// during a communication failure, except for DVL. An accepted call clears
        /// m_bUseSpecialRejectionDescriptions, which the list overloads set.
        /// </summary>
        public void SetReject(int level, int descriptionCode, DateTime time)
        {
            if (Initialised == false)
            {
                m_updateTime = time;
                Initialised = true;
            }
            //Clear rejection descriptions if the level and description code are ok and the component is not DVL. The DVL code must always get 'As-is' from the driver.
            if (level == 1 && descriptionCode == 0 && m_componentName != "DVL")
            {
                m_rejectionDescriptions?.Clear();
            }

            if (ComLevel >= 2 || level == 0 || (level == RejectedLevel && descriptionCode == m_rejectedDescriptionCode)) return;

            m_updateTime = time;
            RejectedLevel = level;
            m_rejectedDescriptionCode = descriptionCode;
            m_bUseSpecialRejectionDescriptions = false;
        }

        /// <summary>
        /// The constants' values become the description list. Level 0 with no values is ignored,
        /// but level 0 with values is accepted. A repeat needs the same level and the same strings
        /// in the same order.
        /// </summary>
        public void SetReject(int level, IEnumerable<Constant> constants, DateTime time)
        {
            List<string> constantValues = constants.Select(cons => cons.Value).ToList();
            if (Initialised == false)
            {
                m_updateTime = time;
                Initialised = true;
            }
            if (ComLevel >= 2 || (level == 0 && constantValues.Count == 0) || (level == RejectedLevel && IsEqual(constantValues, m_rejectionDescriptions)))
                return;

            m_bUseSpecialRejectionDescriptions = true;
            m_rejectionDescriptions = constantValues;

            m_updateTime = time;
            RejectedLevel = level;
        }

        /// <summary>
        /// Stores a reference to the caller's list, not a copy, so later edits by the caller appear
        /// in m_rejectionDescriptions. The comparison snapshot is the copy that
        /// UpdateCriticalStatus makes.
        /// </summary>
        public void SetReject(int level, List<string> descriptions, DateTime time)
        {
            if (Initialised == false)
            {
                m_updateTime = time;
                Initialised = true;
            }

            if (ComLevel >= 2 || 
                (level == 0 && descriptions.Count == 0) || (level == RejectedLevel && IsEqual(descriptions, m_rejectionDescriptions)))
                return;

            m_bUseSpecialRejectionDescriptions = true;
            m_rejectionDescriptions = descriptions;

            m_updateTime = time;
            RejectedLevel = level;
        }

        /// <summary>
        /// Saves the old level, code and not-in-use flag before selection so that the change test
        /// afterwards can compare against them.
        /// </summary>
        public void UpdateCriticalStatus(bool bInsNotInUse)
        {
            int oldStatusLevel = StatusLevel;
            int oldStatusDescription = m_descriptionCode;
            bool oldbInsNotInUse = m_bInsNotInUse;
            bool bReject = false;

            m_bInsNotInUse = bInsNotInUse;

            // Checked from the top: comms wins ties with every source, and checksum wins ties with
            // rejection and both timeouts. Rejection must be strictly above both timeouts, and a
            // tie between the timeouts goes to TimeoutLevel. Example: comms 1, checksum 1,
            // rejected 3, timeout 3, update timeout 1 selects TIMEOUT.
            if ((ComLevel >= RejectedLevel) && (ComLevel >= TimeoutLevel) && (ComLevel >= UpdateTimeoutLevel) && (ComLevel >= m_checksumErrorLevel))
            {
                StatusLevel = ComLevel;
                m_descriptionCode = m_commFailDescriptionCode;
                m_criticalFeature = "COMMS";
            }
            else if ((m_checksumErrorLevel >= RejectedLevel) && (m_checksumErrorLevel >= TimeoutLevel) && (m_checksumErrorLevel >= UpdateTimeoutLevel))
            {
                StatusLevel = m_checksumErrorLevel;
                m_descriptionCode = m_checksumErrorDescriptionCode;
                m_criticalFeature = "CHECKSUM_ERROR";
            }
            else if ((RejectedLevel > TimeoutLevel) && (RejectedLevel > UpdateTimeoutLevel))
            {
                StatusLevel = RejectedLevel;
                m_descriptionCode = m_rejectedDescriptionCode;
                m_criticalFeature = "REJECTION";
                bReject = true;
            }
            else if (TimeoutLevel >= UpdateTimeoutLevel)
            {
                StatusLevel = TimeoutLevel;
                m_descriptionCode = m_timeoutDescriptionCode;
                m_criticalFeature = "TIMEOUT";
            }
            else
            {
                StatusLevel = UpdateTimeoutLevel;
                m_descriptionCode = m_updateTimeOutDescriptionCode;
                m_criticalFeature = "UPDATETIMEOUT";
            }

            SelectTimeMode();
            //LBL Is a special case as it can have two interesting state changes
            if (m_componentName == "LBL")
            {
                // A change in level, code or not-in-use flag counts as a change, and so does a
                // changed description list while rejection is selected; a change also copies the
                // list for the next comparison. For LBL an otherwise unchanged state still counts
                // as changed when the telegram time moved since the last call.
                if ((oldStatusLevel != StatusLevel) || (oldStatusDescription != m_descriptionCode) || (oldbInsNotInUse != m_bInsNotInUse)
                    || (bReject && !IsEqual(m_oldRejectionDescriptions, m_rejectionDescriptions)))
                {
                    m_bStatusHasChanged = true;
                    m_oldRejectionDescriptions = m_rejectionDescriptions?.ToList();
                }
                else
                {
                    m_bStatusHasChanged = m_telegramTOV != m_previousTelegramTOV;
                }
            }
            else
            {
                //Rejection list has changed so advertise that change
                if ((oldStatusLevel != StatusLevel) || (oldStatusDescription != m_descriptionCode) || (oldbInsNotInUse != m_bInsNotInUse) 
                    || (bReject && !IsEqual(m_oldRejectionDescriptions, m_rejectionDescriptions)))
                {
                    m_bStatusHasChanged = true;
                    m_oldRejectionDescriptions = m_rejectionDescriptions?.ToList();
                }
                else
                {
                    // Other components report no change when nothing differs, whatever the
                    // telegram time did.
                    m_bStatusHasChanged = false;
                }
            }
            // Recorded on every call, so the LBL time test always compares with the previous
            // UpdateCriticalStatus call.
            m_previousTelegramTOV = m_telegramTOV;
        }
        #endregion
    
        #region Private Methods

        /// <summary>
        /// Comms and update-timeout faults always use PC time. Timeout and rejection use it only
        /// while LodestarTime is uninitialised, and a checksum fault leaves the flag as it was.
        /// </summary>
        private void SelectTimeMode()
        {
            //COMMS Failures use PC Time
            if (m_criticalFeature == "COMMS")
            {
                m_bUsePCTime = true;
            }
            //All other errors use PC time if LodestarTime not Initialised
            if (m_criticalFeature == "TIMEOUT")
            {
                m_bUsePCTime = LSTime.TimeObj.m_bInitialised == false;
            }
            if (m_criticalFeature == "UPDATETIMEOUT")
            {
                m_bUsePCTime = true;
            }
            if (m_criticalFeature == "REJECTION")
            {
                m_bUsePCTime = LSTime.TimeObj.m_bInitialised == false;
            }
        }

        /// <summary>
        /// Null equals only null. Otherwise the lists are equal when their counts match and each
        /// position holds the same string, so order matters: [a,b] and [b,a] differ.
        /// </summary>
        private static bool IsEqual(IReadOnlyCollection<string> l1, IReadOnlyList<string> l2)
        {
            if (l1 == null && l2 == null) return true;
            if (l1 == null || l2 == null) return false;
            if (l1.Count != l2.Count) return false;
            return !l1.Where((t, i) => t != l2[i]).Any();
        }
        #endregion

        #region Old

        /// <summary>
        /// Every level starts at 1, the value LogStatus also restores for a good sample, and the
        /// Set methods change it from there.
        /// </summary>
        public int TimeoutLevel { get; private set; } = 1;
        public int RejectedLevel { get; private set; } = 1;
        public int ComLevel { get; private set; } = 1;
        private int UpdateTimeoutLevel { get; set; } = 1;

        protected int m_checksumErrorLevel = 1; 

        public string m_criticalFeature = "";
        
        public DateTime TimeAtUpdate { get; set; } = DateTime.UtcNow.AddSeconds(20.0);
        public DateTime m_telegramTOV = DateTime.MinValue;
        /// <summary>
        /// Holds the telegram time from the previous UpdateCriticalStatus call and is used only by
        /// the LBL change test.
        /// </summary>
        private DateTime m_previousTelegramTOV = DateTime.MinValue;
        #endregion
    }
}
