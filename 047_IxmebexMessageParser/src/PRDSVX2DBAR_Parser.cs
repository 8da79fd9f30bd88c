using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to the Valeport SVX2 Sound Velocity and depth sensor.
    /// This class reads an $PRDSVX2DBAR ASCII telegram which is provided after
    /// a status request command. The dbar pressure measurement is converted to 
    /// a depth value in Meters.
    /// Sample message: $PRDSVX2DBAR 1519.93	M/S	213.47	dbar	18.092 C	1.9022136 mS/cm
    /// where 1519.93 equals Sound Velocity in M/S
    /// and   213.47   equals dbar depth measurement
    /// </summary>
    public class PRDSVX2DBAR_Parser : TelegramParser
    {
        /// <summary>
        /// Constructor to initialize the command parameter strings and to set
        /// the regex for decoding a message.Used to decode $PRDSVX2DBAR telegram.
        /// There will be one object created for each string.
        /// </summary>
        
        public PRDSVX2DBAR_Parser()
        {
            // Only Depth and Units are stored, even though the pattern captures more groups.
            ParamList = new List<CmdParams>
            {
                new CmdParams("Depth"),                 //0
                new CmdParams("Units"),                 //1
            };

            // Fields are separated by tabs. Temperature and conductivity values may be separated
            // from their units by spaces or tabs, as in "18.092 C".
            ConfigureDecoder(@"((?<SoundVelocity>[0-9.]*)\t(?<SVUnits>[a-zA-Z/]*)\t(?<Depth>[0-9.]*)\t(?<Units>[a-zA-Z]*)\t(?<Temperature>[0-9.]*)\s+(?<TempUnits>[a-zA-Z]*)\t(?<Conductivity>[0-9.]*)\s+(?<ConductivityUnits>[a-zA-Z/]*))");
        }

        ///******METHODS******///
        /// <summary>
        /// Method to decode the ASCII telegram $PRDSVX2DBAR.
        /// If the message is successfully decoded then the Event handler is run to call the subscribers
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
        /// Call the method SubscribeToDecodeData to subscribe and give the user a 
        /// function to call when event occurs.
        /// E.g. MessageParserDecodedDelegate decoder = (tp, tw) => { ... }
        ///      PRDSVX2DBAR_Parser.SubscribeToDecodeData(decoder);
        /// </summary>
        private static MessageParserDecodedDelegate s_decodeEventHandler;

        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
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
                s_decodeEventHandler(this, tw);
            }
        }

        ///******METHODS******///
        /// <summary>
        /// Operator which retrieves a double value filed from the message $PRDSVX2DBAR.
        /// </summary>
        /// <param name="sName"> The name of the field which is to be retrieved. </param>
        /// <returns> The double value from the message $PRDSVX2DBAR. </returns>
        
        public override Double DGetParam(String sName)
        {
            if (sName.Equals("Depth"))
            {
                // dbar is converted to kPa by ×10 and then to metres. For example, 213.47 dbar →
                // 2134.7 kPa → multiplied by the kPa factor.
                return base.DGetParam(sName) * 10 * m_convertKiloPascaltoMetre;
            }
            else
            {
                return base.DGetParam(sName);
            }
        }

        /// <summary>
        /// Operator which retrieves a double value filed from the message $PRDSVX2DBAR.
        /// </summary>
        /// <param name="sName"> The name of the field which is to be retrieved. </param>
        /// <param name="bValid"> True if the field is valid. False otherwise. </param>
        /// <returns> The double value from the message $PRDSVX2DBAR. </returns>
        
        public override Double DGetParam(String sName, out Boolean bValid)
        {
            if (sName.Equals("Depth"))
            {
                // The conversion is applied regardless of bValid.
                return base.DGetParam(sName, out bValid) * 10 * m_convertKiloPascaltoMetre;
            }
            else
            {
                return base.DGetParam(sName, out bValid);
            }
        }
    }
}
