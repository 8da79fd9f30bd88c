using Ixmebex.A5Wrapper;
using System;
using System.Collections.Generic;


namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to a Paroscientific Digiquartz Oceonographic Pressure sensor in binary format.
    /// PsiPais binary is a special case of the Digiquartz telegram, not ASCII, hence it needs a standalone parser.
    /// Converts to ASCII (string), and so it is fine to use the DigiQuartzOPSI parser to obtain the PSIA value,
    /// and the same conversion routine (outlined in PRDDIGIQOPSI_Parser) may be used to return Water Depth.
    /// </summary>
    public class PRDDIGIQOPSI_BinParser
    {

        /// <summary>
        /// Decodes the binary data in TelegramWrapper object into a physical values
        /// that is stored in TelegramParser object
        /// </summary>
        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            bool success;

            try
            {
                Byte[] inBuf = tw.m_data;
                Byte[] outBuf;
                CTagFraming frame = new CTagFraming();
                // The frame is CRC-checked first. Only a positive result leads to the payload
                // being decoded from outBuf.
                int value = frame.CRCVerify(inBuf, (UInt16)inBuf.Length, out outBuf);
                if (value > 0)
                {
                    // A DigiQuartz int is always in Psia units.
                    List<Byte> lst = UtilFunctions.ByteArrayToList(outBuf, 1, 3);
                    // Only parameter 0 is written, so tp must have MeasurementData at index 0.
                    tp.ParamList[0].m_sValue = UtilFunctions.DecodeHelper(lst, "uint24");
                    success = true;
                    // All parameters are marked set, including any that were not written above.
                    UtilFunctions.SetAllTrue(tp);
                }
                else
                {
                    success = false;
                }
            }
            catch
            {
                success = false;
            }

            if (success == true)
            {
                // Handlers receive tp, whose PRDDIGIQOPSI_Parser DGetParam applies the depth
                // conversion.
                FireDecodeEventHandler(tp, tw);
            }

            return success;

        }

        /// <summary>
        /// Event handler to trigger events. Other program subscribes to this
        /// to receive decoded messages.
        /// E.g. MessageParserDecodedDelegate decoder = (tp, tw) => { ... }
        ///      PRDDIGIQOPSI_BinParser.SubscribeToDecodeData(decoder);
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

        protected void FireDecodeEventHandler(TelegramParser tp, TelegramWrapper tw)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler(tp, tw);
            }
        }

    }//end class 
}//end namespace 
