using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to a Paroscientific Digiquartz barometer which 
    /// is used in A5 subsea unit for pressure measurement. This parser reads a
    /// $PRDDIGIQKPA ASCII telegram which is provided after RDBP cmd and converts
    /// the value in Kpascal to a Meters value.
    /// Sample telegram : $P0006*0040      101.340
    /// The class inherites from a subsea unit specific message parser TelegramParser.
    /// </summary>
    public class PRDDIGIQKPA_Parser : TelegramParser
    {
        /// <summary>
        /// Constructor to initialize the command parameter strings and to set
        /// the regex for decoding a message.Used to decode $PRDDIGIQKPA telegram.
        /// There will be one object created for each string.
        /// There is only one param which needs to be set, the MeasurementData.
        /// </summary>
        
        public PRDDIGIQKPA_Parser()
        {
            ParamList = new List<CmdParams>
            {
                new CmdParams("MeasurementData"),   // 0
            };

            // The value is whatever follows the first '*', its four digits and any whitespace. For
            // "$P0006*0040      101.340" the spaces before the number are skipped, so 101.340
            // is read.
            ConfigureDecoder(@"\*[0-9]{4}\s*(?<MeasurementData>\d*\.?\d*)");
        }

        /// <summary>
        /// Method to decode the ASCII telegram composed of the RDBP command $PRDDIGIQKPA.
        /// If the message is successfully decoded then the Event handler is run to call the subscribers
        /// </summary>
        /// <param name="tw"> Reference to TelegramWrapper</param>
        /// <returns> True if success else false </returns>
        
        public override Boolean Decode(ref TelegramWrapper tw)
        {
            Boolean success = base.Decode(ref tw);
            if (success == true)
            {
                // Subscribers are notified only after the base decode succeeds. They receive this
                // instance, whose DGetParam already returns metres.
                FireDecodeEventHandler(tw);
            }

            return success;
        }

        /// <summary>
        /// Event handler that is triggered when there is a successful decode message.
        /// Call the method SubscribeToDecodeData to subscribe and give the app a 
        /// function to call when event occurs.
        /// E.g. MessageParserDecodedDelegate decoder = (tp, tw) => { ... }
        ///      PRDDIGIQKPA_Parser.SubscribeToDecodeData(decoder);
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;

        /// <summary>
        /// Subscriptions are static and shared by all instances, so a handler also receives decodes
        /// from other instances.
        /// </summary>
        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }

        private void FireDecodeEventHandler(TelegramWrapper tw)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler(this, tw);
            }
        }

        ///******METHODS******///
        /// <summary>
        /// Operator which retrieves a double value filed from the message $PRDDIGIQKPA.
        /// </summary>
        /// <param name="sName"> The name of the field which is to be retrieved. </param>
        /// <returns> The double value from the message $PRDDIGIQKPA. </returns>
        
        public override Double DGetParam(String sName)
        {
            if (sName.Equals("MeasurementData"))
            {
                // Only MeasurementData is scaled, from kPa to metres by the shared factor. Every
                // other name is returned unchanged.
                return base.DGetParam(sName) * m_convertKiloPascaltoMetre;
            }
            else
            {
                return base.DGetParam(sName);
            }
        }

        /// <summary>
        /// Operator which retrieves a double value filed from the message $PRDDIGIQKPA.
        /// </summary>
        /// <param name="sName"> The name of the field which is to be retrieved. </param>
        /// <param name="bValid"> True if the field is valid. False otherwise. </param>
        /// <returns> The double value from the message $PRDDIGIQKPA. </returns>
        
        public override Double DGetParam(String sName, out Boolean bValid)
        {
            if (sName.Equals("MeasurementData"))
            {
                // The same scaling applies when bValid is false, so the caller must check bValid
                // before using the value.
                return base.DGetParam(sName, out bValid) * m_convertKiloPascaltoMetre;
            }
            else
            {
                return base.DGetParam(sName, out bValid);
            }
        }
    }
}
