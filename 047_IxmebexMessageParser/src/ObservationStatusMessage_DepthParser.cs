/*
 * Names six slots. ObservationStatusMessageBin_DepthParser fills the first five by index from its
 * offset table, and MessageName receives a fixed name after a successful decode.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// observation status message parser
    /// </summary>
    internal class ObservationStatusMessage_DepthParser : TelegramParser
    {
        public ObservationStatusMessage_DepthParser()
        {
            ParamList = new List<CmdParams>
                {    
                    new CmdParams("timeTag"), new CmdParams("reject"), new CmdParams("mahad"),
                    new CmdParams("DepthType"),  new CmdParams("ResidualDepth"), 
                    new CmdParams("MessageName")
                }
            ;
        }
    }
}
