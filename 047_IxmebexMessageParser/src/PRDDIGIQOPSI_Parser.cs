using System;
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to a Paroscientific Digiquartz Oceanographic Pressure sensor
    /// to measure Water Depth. This class can decode a string produced by the sensor, or produced from a $PRDDIGIQOPSI_BinParser
    /// (which will be in the string format itself).
    /// </summary>
    public class PRDDIGIQOPSI_Parser : TelegramParser
    {
        public PRDDIGIQOPSI_Parser()
        {
            // There is no ConfigureDecoder call here; values are filled in by
            // PRDDIGIQOPSI_BinParser.
            ParamList = new List<CmdParams>
            {
                new CmdParams("MeasurementData")
            };
        }

        ///****** METHODS ******///

        /// <summary>
        /// Operator which retrieves a double value filed from a message.
        /// </summary>
        /// <param name="sName"> The name of the field which is to be retrieved. </param>
        /// <returns> The double value from the message. </returns>
        
        public override Double DGetParam(String sName)
        {
            if (sName.Equals("MeasurementData")) {
                // The value is scaled by 1/1000 and then multiplied by the same factor as
                // PRDDIGIQPSI. For example, a raw value of 14696 gives 14.696 × 0.68525 ≈ 10.07 m.
                return base.DGetParam(sName) / 1000 * 0.6852499325718532;
            }
            else
            {
                return  base.DGetParam(sName);
            }
        }

        /// <summary>
        /// Operator which retrieves a double value filed from a message.
        /// </summary>
        /// <param name="sName"> The name of the field which is to be retrieved. </param>
        /// <param name="bValid"> True if the field is valid. False otherwise. </param>
        /// <returns> The double value from the message. </returns>
        
        public override Double DGetParam(String sName, out Boolean bValid)
        {
            if (sName.Equals("MeasurementData"))
            {
                return base.DGetParam(sName, out bValid) / 1000 * 0.6852499325718532;
            }
            else
            {
                return base.DGetParam(sName, out bValid);
            }
        }
    }
}
