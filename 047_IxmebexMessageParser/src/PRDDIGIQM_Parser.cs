using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to a Paroscientific Digiquartz barometer which 
    /// is used in A5 subsea unit for pressure measurement. This parser reads a
    /// $PRDDIGIQM ASCII telegram which is provided after RDMD cmd.
    /// </summary>
    public class PRDDIGIQM_Parser : TelegramParser
    {
        /// <summary>
        /// Constructor to initialize the command parameter strings and to set
        /// the regex for decoding a message.Used to decode $PRDDIGIQM telegram.
        /// There will be one object created for each string.
        /// There is only one param which needs to be set, the MeasurementData.
        /// </summary>
        
        public PRDDIGIQM_Parser()
        {
            ParamList = new List<CmdParams>
            {
                new CmdParams("MeasurementData"),   // 0
            };

            // Same pattern as the kPa parser, but DGetParam applies no unit conversion, so the
            // value is returned as sent.
            ConfigureDecoder(@"\*[0-9]{4}\s*(?<MeasurementData>\d*\.?\d*)");
        }

        public override Boolean Decode(ref TelegramWrapper tw)
        {
            Boolean success = base.Decode(ref tw);
            if (success == true)
            {
                FireDecodeEventHandler(tw);
            }

            return success;
        }

        /// <summary>
        /// Event handler that is triggered when there is a successful decode message.
        /// Call the method SubscribeToDecodeData to subscribe and give the app a 
        /// function to call when event occures.
        /// E.g. MessageParserDecodedDelegate decoder = (tp, tw) => { ... }
        ///      PRDDIGIQM_Parser.SubscribeToDecodeData(decoder);
        /// </summary>
        private static MessageParserDecodedDelegate s_decodeEventHandler;

        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            // A plain static delegate field rather than an event. Subscribers are shared by all
            // instances.
            s_decodeEventHandler += ev;
        }

        public static void UnsubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            if (s_decodeEventHandler != null)
            {
                s_decodeEventHandler -= ev;
            }
        }

        private void FireDecodeEventHandler(TelegramWrapper tw)
        {
            if (s_decodeEventHandler != null)
            {
                // Handlers run synchronously, and an exception thrown by one propagates out of
                // Decode.
                s_decodeEventHandler(this, tw);
            }
        }

        ///******METHODS******///

        /// <summary>
        /// Operator which retrieves a double value filed from the message $PRDDIGIQM.
        /// </summary>
        /// <param name="sName"> The name of the field which is to be retrieved. </param>
        /// <returns> The double value from the message $PRDDIGIQM. </returns>
        
        public override Double DGetParam(String sName)
        {
            return base.DGetParam(sName);
        }
    }
}
