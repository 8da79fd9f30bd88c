/*
 * Names the seven slots that ObservationStatusMessageBin_GPSParser fills by index: six from the
 * binary layout, including the bit-masked reject word, and MessageName set to a fixed string.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// GPSPos message parser
    /// </summary>
    internal class ObservationStatusMessage_GPSParser : TelegramParser
    {

        public ObservationStatusMessage_GPSParser()
        {
            ParamList = new List<CmdParams>
                {    
                    new CmdParams("timeTag"), new CmdParams("reject"), new CmdParams("mahad"),
                    new CmdParams("ResidualLat"), new CmdParams("ResidualLong"), 
                    new CmdParams("ResidualDepth"), new CmdParams("MessageName")
                }
            ;
        }
    }
}
