/*
 * Decodes a telegram as an alarm by picking a parser from its message type, then keeps the decoded
 * parameter list so callers can look values up by name. ProcessData must run first, since GetParam
 * reads whatever list the last call left and returns empty strings when that call failed.
 */
using System.Collections.Generic;
using Ixmebex.MessageParser;
using Ixmebex.A5Wrapper;

namespace Ixmebex
{
    namespace AlarmPage
    {
        // An alarm message can be an ALR or a TXT
        // Handle either
        public class ParseAlarms
        {
            private readonly Dictionary<ushort, TelegramParser> m_lsTelegramTypes = new Dictionary<ushort, TelegramParser>();
            public List<CmdParams> ParamList;   

            public ParseAlarms()
            {
                m_lsTelegramTypes.Add(90, new ALR_Parser());
                m_lsTelegramTypes.Add(92, new TXT_Parser());
            }

            // We return true if we processed a valid alarm message, for DFU use
            public bool ProcessData(ref TelegramWrapper tw)
            {
                ushort msgType = tw.m_tuid.MsgType;
                // Cleared first so a failed decode leaves no stale parameters from an earlier
                // telegram.
                ParamList = null;

                TelegramParser tp;
                if(!m_lsTelegramTypes.TryGetValue(msgType, out tp)) { return false; }
                if (!tp.Decode(ref tw)) { return false; }

                ParamList = tp.ParamList; 
                return true;
            }
            
            public string GetParam(string sName)
            {
                string data = "";
                if (ParamList == null) { return data; }
                foreach (var pa in ParamList)
                {
                    // Unset parameters are skipped, so a named but unset entry also yields an
                    // empty string.
                    if ((pa.m_sName == sName) && pa.m_bSet)
                    {
                        data = pa.m_sValue;
                        break;
                    }
                }
                return data;
            }
        }
    }
}
