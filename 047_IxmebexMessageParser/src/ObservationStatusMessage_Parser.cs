/*
 * Declares only the four slots that the depth and GPS lists also begin and end with: timeTag,
 * reject, mahad and MessageName, in that order.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// ObservationStatusMessage message parser
    /// </summary>
    internal class ObservationStatusMessage_Parser : TelegramParser
    {
        public ObservationStatusMessage_Parser()
        {
            ParamList = new List<CmdParams>
                {    
                    new CmdParams("timeTag"), new CmdParams("reject"), new CmdParams("mahad"), new CmdParams("MessageName")
                }
            ;
        }
    }
}
