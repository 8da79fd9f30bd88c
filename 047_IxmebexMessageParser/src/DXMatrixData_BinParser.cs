/*
 * Decodes a fixed binary layout, one 48-bit time tag followed by 19 float64 values, into a
 * caller-supplied TelegramParser slot by slot, then notifies static subscribers. The static
 * constructor builds the offset table once. Decode walks that table and stores each slice's
 * decoded text and raw bytes in ParamList at the same index. It fires the event only when every
 * slice succeeded. Subscriptions are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    public class DXMatrixData_BinParser
    {
        /// <summary>
        /// Static method to allow the decoded message to be passed to any objects
        /// that have subscribed.
        /// </summary>
        /// <param name="ev"> new method to call on decoded message </param>
        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        /// <summary>
        /// Static method to remove subscribers from the decode event
        /// </summary>
        /// <param name="ev"></param>
        public static void UnsubscribeFromDecodeData(MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }
        protected void FireDecodeEventHandler(TelegramParser tp, TelegramWrapper tw)
        {
            DecodeEventHandler?.Invoke(tp, tw);
        }

        /// <summary>
        /// Entries are (offset, byte count, format tag) and are used in order, so entry n fills
        /// ParamList[n]. For example, (14, 8, "float64") reads bytes 14–21 into the third slot,
        /// which is KalState2 in DXMatrixData_Parser. The last entry ends at byte 158.
        /// </summary>
        static DXMatrixData_BinParser()
        {
            List<Tuple<int, int, string>> packFormat = new List<Tuple<int, int, string>>
            {
                new Tuple<int, int, string>(0, 6, "uint48"),
                new Tuple<int, int, string>(6, 8, "float64"),
                new Tuple<int, int, string>(14, 8, "float64"),
                new Tuple<int, int, string>(22, 8, "float64"),
                new Tuple<int, int, string>(30, 8, "float64"),
                new Tuple<int, int, string>(38, 8, "float64"),
                new Tuple<int, int, string>(46, 8, "float64"),
                new Tuple<int, int, string>(54, 8, "float64"),
                new Tuple<int, int, string>(62, 8, "float64"),
                new Tuple<int, int, string>(70, 8, "float64"),
                new Tuple<int, int, string>(78, 8, "float64"),
                new Tuple<int, int, string>(86, 8, "float64"),
                new Tuple<int, int, string>(94, 8, "float64"),
                new Tuple<int, int, string>(102, 8, "float64"),
                new Tuple<int, int, string>(110, 8, "float64"),
                new Tuple<int, int, string>(118, 8, "float64"),
                new Tuple<int, int, string>(126, 8, "float64"),
                new Tuple<int, int, string>(134, 8, "float64"),
                new Tuple<int, int, string>(142, 8, "float64"),
                new Tuple<int, int, string>(150, 8, "float64"),

            };

            s_pack = packFormat.ToArray();
        }

        private static readonly Tuple<int, int, string>[] s_pack;

        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            byte[] msg = tw.m_data;
            bool bOK = true;

            try
            {
                // The loop breaks on the first null slice, but slots already written stay set with
                // m_bSet true, so a failed decode can leave ParamList partly filled.
                for (int nIndex = 0; nIndex < s_pack.Length; nIndex++)
                {
                    var item = s_pack[nIndex];
                    var lMsgPart = msg.ByteArrayToList(item.Item1, item.Item2);
                    if (lMsgPart != null)
                    {
                        tp.ParamList[nIndex].m_sValue = lMsgPart.DecodeHelper(item.Item3);
                        tp.ParamList[nIndex].m_byValue = lMsgPart;
                        tp.ParamList[nIndex].m_bSet = true;
                    }
                    else
                    {
                        bOK = false;
                        break;
                    }
                }
            }
            catch
            {
                // Any exception becomes a false result, including one from a ParamList with fewer
                // than 20 entries.
                bOK = false;
            }
            if (bOK)
            {
                // Subscribers run synchronously here, outside the try, so an exception thrown by a
                // handler leaves Decode instead of turning into false.
                FireDecodeEventHandler(tp, tw);
            }
            return bOK;
        }
        
        /// <summary>
        /// DecodeEvent holds a list of all the objects that are subscribed to the Decode functions
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;
    }
}
