/*
 * Decodes a fixed 32-byte binary time-sync record into the caller's TelegramParser, writing
 * entries 0 to 4 by position. It then raises a static event shared by all instances. The s_pack
 * table drives the loop: each row gives an offset, a length and a type name for
 * UtilFunctions.DecodeHelper.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    public class TimeSysBin_Parser
    {
        #region Member Variables

        /// <summary>
        /// Rows follow ParamList order. The offsets chain as 0+6, 6+8, 14+6 and 20+4, so byte 24 is
        /// the first one left for the source value read below.
        /// </summary>
        static readonly Tuple<int, int, string>[] s_pack =
            new List<Tuple<int, int, string>>
            {
                new Tuple<int,int,string>(0, 6, "uint48"),  // systemTime
                new Tuple<int,int,string>(6, 8, "uint64"),  // utcTime
                new Tuple<int,int,string>(14,6, "uint48"),  // countsSinceTimeUpdate
                new Tuple<int,int,string>(20,4, "float32"), // stdDev
            }.ToArray();

        #endregion
        #region Public Access Methods

        public bool Decode(ref A5Wrapper.TelegramWrapper tw, ref TelegramParser tp)
        {
            var data = tw.m_data;
            // Any other length leaves bOk false, skips the loop and returns false without writing
            // anything.
            var bOk = data.Length == 32;
            try
            {
                for (int i = 0; i < s_pack.Length && bOk; ++i)
                {
                    var e = s_pack[i];
                    var arr = UtilFunctions.ByteArrayToList(data, e.Item1, e.Item2);
                    if (arr == null)
                    {
                        bOk = false;
                    }
                    else
                    {
                        tp.ParamList[i].m_sValue = UtilFunctions.DecodeHelper(arr, e.Item3, 1, false);
                    }
                }
                if (!bOk)
                {
                    return false;
                }
                // The update source is a single byte written as decimal text, so 0x03 becomes "3".
                tp.ParamList[4].m_sValue = data[24].ToString();
                UtilFunctions.SetAllTrue(tp);
                // The event fires inside the try, so an exception thrown by a subscriber is
                // swallowed and Decode returns false even though ParamList was filled.
                FireDecodeEventHandler(tp, tw);
                return true;
            }
            catch { }
            return false;
        }

        #endregion

        #region Event Function Section

        static event MessageParserDecodedDelegate DecodeEventHandler;

        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeFromDecodeData(MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
                DecodeEventHandler -= ev;
        }

        protected void FireDecodeEventHandler(TelegramParser tp, A5Wrapper.TelegramWrapper tw)
        {
            DecodeEventHandler?.Invoke(tp, tw);
        }

        #endregion
    }
}
