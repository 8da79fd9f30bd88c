/*
 * Decodes a 50-byte binary navigation quality telegram into the twelve ParamList slots named by
 * NavQual_Parser: timeTag, then eleven float32 values. When decoding succeeds it raises a static
 * event with the parser and the telegram. All instances share the subscriber list, and subscribers
 * are called synchronously.
 */
using System.Linq;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    public class NavQual_BinParser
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


        #region SpecificDecode
        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            bool bOK;
            try
            {
                byte[] msg = tw.m_data;

                // Only an exact length of 50 is accepted: 6 bytes of time tag plus 11 four-byte
                // floats gives 6 + 44 = 50. Any other length returns false and writes nothing.
                if (msg.Length == 50)
                {
                    // Offsets step by four from 6, so slot 1 (posMajor) reads bytes 6–9 and slot
                    // 11 (velDown) reads bytes 46–49. Only m_sValue is written here, not
                    // m_byValue.
                    tp.ParamList[0].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 0, 6), "uint48");
                    tp.ParamList[1].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 6, 4), "float32");
                    tp.ParamList[2].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 10, 4), "float32");
                    tp.ParamList[3].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 14, 4), "float32");
                    tp.ParamList[4].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 18, 4), "float32");
                    tp.ParamList[5].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 22, 4), "float32");
                    tp.ParamList[6].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 26, 4), "float32");
                    tp.ParamList[7].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 30, 4), "float32");
                    tp.ParamList[8].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 34, 4), "float32");
                    tp.ParamList[9].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 38, 4), "float32");
                    tp.ParamList[10].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 42, 4), "float32");
                    tp.ParamList[11].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(msg, 46, 4), "float32");

                    bOK = true;
                    // No per-slot m_bSet is written in this parser. This call on tp comes only
                    // after all twelve values are in place.
                    UtilFunctions.SetAllTrue(tp);
                }
                else
                {
                    bOK = false;
                }
            }
            catch
            {
                // An exception, including one from a ParamList shorter than twelve entries, yields
                // false and no event.
                bOK = false;
            }
            if (bOK)
            {
                // The event is raised outside the try, so an exception from a subscriber
                // propagates to the caller of Decode.
                FireDecodeEventHandler(tp, tw);
            }
            return bOK;
        }
        #endregion

        /// <summary>
        /// DecodeEvent holds a list of all the objects that are subscribed to the Decode functions
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;
    }
}
