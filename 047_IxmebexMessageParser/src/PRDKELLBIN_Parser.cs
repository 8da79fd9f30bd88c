/*
 * Decodes a fixed 12-byte binary telegram into three named values. PRDKELLBIN_BinParser.Decode
 * slices the caller's buffer into a 6-byte uint48, a 4-byte float32 and a 2-byte int16, then
 * writes the decoded strings into slots 0, 1 and 2 of the given parser's ParamList.
 * PRDKELLBIN_Parser supplies that list in the matching order. After a successful decode, one
 * static event shared by every caller passes the filled parser and wrapper to its subscribers.
 */
using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    internal class PRDKELLBIN_Parser : TelegramParser
    {
        public PRDKELLBIN_Parser()
        {
            // Decode writes by index, so this order must stay timeTag, Pressure, Temperature, or
            // values land under the wrong names.
            ParamList = new List<CmdParams>
            {
                new CmdParams("timeTag"),      // 0
                new CmdParams("Pressure"),     // 1
                new CmdParams("Temperature")   // 2
            };
        }
    }

    public class PRDKELLBIN_BinParser
    {

        /// <summary>
        /// Decodes the binary data in TelegramWrapper object into a physical values
        /// that is stored in TelegramParser object
        /// </summary>
        public static bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            Boolean success = false;

            try
            {
                Byte[] inBuf = tw.m_data;
                // The three fields take 6 + 4 + 2 = 12 bytes. Any other length leaves success
                // false, writes nothing and fires no event.
                if (inBuf.Length == 12)
                {
                    // The fields sit back to back at offsets 0, 6 and 10 with no gaps.
                    tp.ParamList[0].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(inBuf, 0, 6), "uint48");
                    tp.ParamList[1].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(inBuf, 6, 4), "float32");
                    tp.ParamList[2].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(inBuf, 10, 2), "int16");

                    success = true;
                    UtilFunctions.SetAllTrue(tp);
                }
            }
            catch
            {
                // Any exception from slicing, decoding or indexing ParamList becomes a false
                // return, so subscribers are not called.
                success = false;
            }

            if (success == true)
            {
                FireDecodeEventHandler(tp, tw);
            }

            return success;
        }

        /// <summary>
        /// Event handler to trigger events. Other program subscribes to this
        /// to receive decoded messages.
        /// E.g. MessageParserDecodedDelegate decoder = (tp, tw) => { ... }
        ///      PRDKELLBIN_BinParser.SubscribeToDecodeData(decoder);
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;

        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeFromDecodeData(MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }

        /// <summary>
        /// Handlers run synchronously, in subscription order, on the thread that called Decode.
        /// </summary>
        private static void FireDecodeEventHandler(TelegramParser tp, TelegramWrapper tw)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler(tp, tw);
            }
        }
    }
}
