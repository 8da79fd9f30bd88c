using System;
using Ixmebex.A5Wrapper;
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// This parser is specific for Binary A5C diagnostic packets. This
    /// command is not suitable for ASCII decoder and therefore a Binary parser class
    /// is implemented. The diagnostic binary pack contains a 6 byte time tag followed
    /// by 19 PDiag fields of 8 bytes (double) each.
    /// 
    /// Note: This parser does not derive from the TelegramParser, unlike the other parsers.
    /// It does not use a regex pattern to decode the telegram since the data is binary.
    /// </summary>
    public class PDiagMatrixData_BinParser
    {
        /// <summary>
        /// Contains the information regarding the binary fields of the binary Pack.
        /// Each Tuple contains the information for one field of the telegram as follows: 
        /// The first member, (int) is the start position of the field, with respect to the 
        /// binary start. The second member, (int) is the byte length of field ("datatype" - bytes),
        /// possible values: 6, 8. The third member (string) is the datatype itself.
        /// </summary>
        
        private static readonly Tuple<Int32, Int32, string>[] s_pack = new List<Tuple<Int32, Int32, string>>
        {
            new Tuple<Int32, Int32, string>(0, 6, "uint48"), //timeTag          0
            new Tuple<Int32, Int32, string>(6, 8, "float64"), //PDiag1
            new Tuple<Int32, Int32, string>(14, 8, "float64"), //PDiag2
            new Tuple<Int32, Int32, string>(22, 8, "float64"), //PDiag3
            new Tuple<Int32, Int32, string>(30, 8, "float64"), //PDiag4
            new Tuple<Int32, Int32, string>(38, 8, "float64"), //PDiag5
            new Tuple<Int32, Int32, string>(46, 8, "float64"), //PDiag6
            new Tuple<Int32, Int32, string>(54, 8, "float64"), //PDiag7
            new Tuple<Int32, Int32, string>(62, 8, "float64"), //PDiag8
            new Tuple<Int32, Int32, string>(70, 8, "float64"), //PDiag9
            new Tuple<Int32, Int32, string>(78, 8, "float64"), //PDiag10
            new Tuple<Int32, Int32, string>(86, 8, "float64"), //PDiag11
            new Tuple<Int32, Int32, string>(94, 8, "float64"), //PDiag12
            new Tuple<Int32, Int32, string>(102, 8, "float64"), //PDiag13
            new Tuple<Int32, Int32, string>(110, 8, "float64"), //PDiag14
            new Tuple<Int32, Int32, string>(118, 8, "float64"), //PDiag15
            new Tuple<Int32, Int32, string>(126, 8, "float64"), //PDiag16
            new Tuple<Int32, Int32, string>(134, 8, "float64"), //PDiag17
            new Tuple<Int32, Int32, string>(142, 8, "float64"), //PDiag18
            new Tuple<Int32, Int32, string>(150, 8, "float64"), //PDiag19
        }.ToArray();

        /// <summary>
        /// Decodes the binary data in TelegramWrapper object into a physical values
        /// that is stored in the TelegramParser object
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="tp"></param>
        /// <returns></returns>
        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            // The layout requires at least 158 bytes: a 6-byte time tag plus 19 × 8 bytes, ending
            // at offset 150 + 8.
            Byte[] data = tw.m_data;
            Boolean success = true;

            try
            {
                for (int idx = 0; idx < s_pack.Length; idx++)
                {
                    Tuple<int, int, string> field = s_pack[idx];
                    // Each field has a fixed offset. Bytes after offset 158 are ignored.
                    List<Byte> fieldData = UtilFunctions.ByteArrayToList(data, field.Item1, field.Item2);
                    if (fieldData != null)
                    {
                        tp.ParamList[idx].m_sValue = UtilFunctions.DecodeHelper(fieldData, field.Item3);
                        tp.ParamList[idx].m_byValue = fieldData;
                        tp.ParamList[idx].m_bSet = true;
                    }
                    else
                    {
                        // Fields decoded before the failure stay set in tp, but the false return
                        // means nothing is published.
                        success = false;
                        break;
                    }
                }
            }
            catch
            {
                success = false;
            }

            if (success == true)
            {
                // Handlers run synchronously on the decoding thread, and an exception thrown by a
                // handler reaches the Decode caller.
                FireDecodeEventHandler(tp, tw);
            }

            return success;
        }

        /// <summary>
        /// Event handler to trigger events. Other program subscribes to this
        /// to receive decoded messages.
        /// E.g. MessageParserDecodedDelegate decoder = (tp, tw) => { ... }
        ///      PDiagMatrixData_BinParser.SubscribeToDecodeData(decoder);
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;

        /// <summary>
        /// Subscriptions are static, so every instance of this parser fires to the same handlers.
        /// </summary>
        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeFromDecodeData(MessageParserDecodedDelegate ev)
        {
            // Removing a handler that was never added is a no-op under C# delegate rules.
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }

        protected void FireDecodeEventHandler(TelegramParser tp, TelegramWrapper tw)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler(tp, tw);
            }
        }
    }
}
