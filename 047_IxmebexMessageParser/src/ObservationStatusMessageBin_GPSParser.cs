/*
 * Decodes a 24-byte binary GPS observation status telegram into the seven ParamList slots named by
 * ObservationStatusMessage_GPSParser, then raises a static event. Decode reads each slice from the
 * static offset table in order, masks one bit out of the reject word, writes a fixed message name
 * into the last slot and notifies subscribers synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    public class ObservationStatusMessageBin_GPSParser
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


        static ObservationStatusMessageBin_GPSParser()
        {
            // Entries are (offset, byte count, format tag) and fill ParamList at the same index:
            // the time tag at 0, the reject word at 6, then four float32 values at 8, 12, 16 and
            // 20, ending at byte 24.
            var packFormat = new List<Tuple<int, int, string>>()
            {
                new Tuple<int, int, string>(00, 6, "uint48"),
                new Tuple<int, int, string>(06, 2, "uint16"),
                new Tuple<int, int, string>(08, 4, "float32"),
                new Tuple<int, int, string>(12, 4, "float32"),
                new Tuple<int, int, string>(16, 4, "float32"),
                new Tuple<int, int, string>(20, 4, "float32")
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
                // The && bOK condition ends the loop after the first null slice, and earlier slots
                // stay written.
                for (int nIndex = 0; (nIndex < s_pack.Length) && bOK; nIndex++)
                {
                    var item = s_pack[nIndex];
                    var lMsgPart = msg.ByteArrayToList(item.Item1, item.Item2);
                    if (lMsgPart != null)
                    {
                        tp.ParamList[nIndex].m_sValue = lMsgPart.DecodeHelper(item.Item3);
                        // The reject slot is matched by name rather than index, so the masking
                        // follows the "reject" slot if the name list is reordered.
                        if (tp.ParamList[nIndex].m_sName == "reject")
                        {
                            ushort nRej = Convert.ToUInt16(tp.ParamList[nIndex].m_sValue);
                            // For example, a decoded word of 19 (0x0013) becomes 3 (0x0003). Only
                            // m_sValue is masked; m_byValue still holds the raw bytes with bit 4
                            // set. A value that does not convert to ushort throws, and Decode
                            // returns false.
                            nRej &= 0xFFEF;           // Clear bit 4
                            tp.ParamList[nIndex].m_sValue = nRej.ToString();
                        }
                        tp.ParamList[nIndex].m_byValue = lMsgPart;
                        tp.ParamList[nIndex].m_bSet = true;
                    }
                    else
                    {
                        bOK = false;
                    }
                }
                if (bOK)
                {
                    // Slot 6 has no byte slice and always receives this fixed name. The depth
                    // variant writes its own name into slot 5.
                    tp.ParamList[6].m_sValue = "obStGPSPos";
                    UtilFunctions.SetAllTrue(tp);
                    // The event is raised inside the try, so an exception from a subscriber also
                    // turns into a false return.
                    FireDecodeEventHandler(tp, tw);
                }
            }
            catch
            {
                bOK = false;
            }
            return bOK;
        }

        /// <summary>
        /// DecodeEvent holds a list of all the objects that are subscribed to the Decode functions
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;
    }
}
