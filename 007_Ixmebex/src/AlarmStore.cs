using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Ixmebex
{
    namespace AlarmPage
    {
        public class AlarmStore
        {
            /// <summary>
            /// Shared by every page, holds at most one entry per source and alarm type.
            /// </summary>
            static public List<AlarmStore> m_alarmList = new List<AlarmStore>();

            public DateTime m_timeReceived;
            public string m_timeStamp;
            public string m_type;
            public string m_src;
            public string m_text;
            public bool m_bCondition;
            public bool m_bAcknowledged;
            public string m_checksum;

            /// <summary>
            /// The new alarm is built before the old one is dropped, so the list never holds two
            /// entries of the same source and type.
            /// </summary>
            static public AlarmStore AddAlarm(ref ParseAlarms pParams)
            {
                AlarmStore newAlarm = new AlarmStore(ref pParams);
                DeleteAlarm(newAlarm.m_src, newAlarm.m_type );     // Remove old alarm if present - we'll put it back...
                // Appended at the end, so the list stays in order of arrival, newest last.
                m_alarmList.Add(newAlarm);

                return newAlarm;
            }

            private AlarmStore(ref ParseAlarms pParams)
            {
                // Local receipt time in UTC, separate from the equipment's own timestamp text.
                m_timeReceived = DateTime.UtcNow;
                // Missing fields give empty strings, e.g. ":::." when nothing was decoded.
                m_timeStamp = pParams.GetParam("Hours") + ":" + pParams.GetParam("Minutes") + ":" +
                              pParams.GetParam("Seconds") + "." + pParams.GetParam("CentiSecs");
                m_src = pParams.GetParam("Header");
                // Only "A" counts as true; any other value, including an absent one, gives false.
                m_bAcknowledged = (pParams.GetParam("AckState") == "A") ? true: false;
                m_bCondition = (pParams.GetParam("Condition") == "A") ? true: false;
                m_type = pParams.GetParam("AlarmNo");
                m_text = pParams.GetParam("Text");
                m_checksum = pParams.GetParam("CheckSum");
            }

            // Some alarms, eg GP Timeout, come in together and are persistent, eg always there
            // Others, eg Read Mic Generic, come in often too.
            // Not wanting to have repeated alarms in the lists, and not wanting to w*nk info by writing someting
            // off timeout, we don't write any alarms already in the list with the same type from the same source
            // but put the newer one on the list
            static void DeleteAlarm(string src, string sType)
            {
                // Only the first match is removed, which is enough while AddAlarm is the only way
                // in.
                AlarmStore rc = m_alarmList.FirstOrDefault(pAl => (pAl.m_src == src) && (pAl.m_type == sType));
                if (rc != null)
                {
                    m_alarmList.Remove(rc);
                }
            }
        }
    }
}
