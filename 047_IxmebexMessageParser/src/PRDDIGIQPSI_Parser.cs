using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to a Paroscientific Digiquartz Pressure sensor
    /// to measure Water Depth.
    /// </summary>
    public class PRDDIGIQPSI_Parser : TelegramParser
    {
        /// <summary>
        /// Constructor to initialize the command parameter strings and to set
        /// the regex for decoding a message. Used to decode $PRDDIGIQPSI telegram.
        /// There will be one object created for each string.
        /// The tw.m_data is a pointer to array of bytes  used to calculate the pressure measurement.
        /// The tw.m_data excludes the CR LF CIN.
        /// </summary>
        
        public PRDDIGIQPSI_Parser()
        {
            ParamList = new List<CmdParams>
            {
                new CmdParams("MeasurementData")      // 0
            };
            // The value follows "*", four digits and any whitespace, and may be empty. An empty
            // match still counts as a successful decode.
            ConfigureDecoder(@"\*[0-9]{4}\s*(?<MeasurementData>[0-9]*\.?[0-9]*)");
        }

        ///******METHODS******///
        /// <summary>
        /// Method to decode the ASCII telegram composed by the RDBP command $PRDDIGIQPSI.
        /// If the message is successfully decoded then the Event is called to run the subscribers
        /// </summary>
        /// <param name="tw"> Reference to TelegramWrapper</param>
        /// <returns> True if success else false </returns>
        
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
        ///      PRDDIGIQPSI_Parser.SubscribeToDecodeData(decoder);
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;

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

        /// <summary>
        /// Operator which retrieves a double value filed from the message $PRDDIGIQPSI.
        /// </summary>
        /// <param name="sName"> The name of the field which is to be retrieved. </param>
        /// <returns> The double value from the message $PRDDIGIQPSI. </returns>
        
        public override Double DGetParam(String sName)
        {
            if (sName.Equals("MeasurementData"))
            {
                // Multiplies by the same factor as PRDDIGIQOPSI but without dividing by 1000, so
                // the telegram must already be in PSI. For example, 14.696 gives about 10.07.
                return base.DGetParam(sName) * 0.6852499325718532;
            }
            else
            {
                return base.DGetParam(sName);
            }
        }

        /// <summary>
        /// Operator which retrieves a double value filed from the message $PRDDIGIQPSI.
        /// </summary>
        /// <param name="sName"> The name of the field which is to be retrieved. </param>
        /// <param name="bValid"> True if the field is valid. False otherwise. </param>
        /// <returns> The double value from the message $PRDDIGIQPSI. </returns>
        
        public override Double DGetParam(String sName, out Boolean bValid)
        {
            if (sName.Equals("MeasurementData"))
            {
                // The conversion is applied even when bValid is false.
                return base.DGetParam(sName, out bValid) * 0.6852499325718532;
            }
            else
            {
                return base.DGetParam(sName, out bValid);
            }
        }
    }
}
