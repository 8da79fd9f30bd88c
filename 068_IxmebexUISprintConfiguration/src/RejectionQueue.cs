/*
 * Keeps a bounded history of pass and fail results for one named source and reports failure when
 * too many fails remain in that window. HistoryCount, FailureCount and RejectLevel come from the
 * status details bundle whose name joins sub and flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.UISprintConfiguration
{
    internal class RejectionQueue
    {
        private readonly Queue<bool> m_qRejectionLevels = new Queue<bool>();
        private readonly string m_name;
        private readonly UInt16 m_historyCount;
        private readonly UInt16 m_failureCount;
        private readonly UInt16 m_rejectLevel;
        private bool m_primedToPass;

        /// <summary>
        /// Without a matching bundle all three limits stay 0. HasFailed then trims the history to
        /// nothing and returns false.
        /// </summary>
        public RejectionQueue(IStatusManager manager, string sub, string flag)
        {
            m_name = sub + flag;
            IDetailsBundle details = manager.GetStatusDetails(m_name);
            if (details == null)
            {
                return;
            }
            m_historyCount = Convert.ToUInt16(details.GetDetail("HistoryCount"));
            m_failureCount = Convert.ToUInt16(details.GetDetail("FailureCount"));
            m_rejectLevel = Convert.ToUInt16(details.GetDetail("RejectLevel"));
        }

        internal void Prime()
        {
            m_primedToPass = true;
        }

        internal void SetFail()
        {
            m_qRejectionLevels.Enqueue(true);
            m_primedToPass = false;
        }

        /// <summary>
        /// A pass is recorded only after Prime and before the next fail. After SetFail, passes are
        /// ignored until Prime is called again.
        /// </summary>
        internal void SetPass()
        {
            if (!m_primedToPass) return;
            m_qRejectionLevels.Enqueue(false);
        }

        /// <summary>
        /// Old entries are trimmed here, not when results are added. Example: HistoryCount 5,
        /// FailureCount 2, history F,P,F,F,P,P from oldest to newest. The oldest F is dropped,
        /// leaving two fails, which is not above 2, so the result is false.
        /// </summary>
        internal bool HasFailed()
        {
            while (m_qRejectionLevels.Count > m_historyCount)
            {
                m_qRejectionLevels.Dequeue();
            }
            return m_qRejectionLevels.Count(f => f) > m_failureCount;
        }

        internal int RejectLevel => m_rejectLevel;
    }
}
