/*
 * Defines the twelve named slots that NavQual_BinParser fills by index from the 50-byte binary
 * telegram.
 */
using System.Collections.Generic;
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// NavQual message parser
    /// </summary>
    internal class NavQual_Parser : TelegramParser
    {
        public NavQual_Parser()
        {
            // Index order must match the byte offsets in NavQual_BinParser: slot 0 is the six-byte
            // time tag, and slots 1–11 are floats at 6, 10, … 46.
            ParamList = new List<CmdParams>
                {    
                    new CmdParams("timeTag"), new CmdParams("posMajor"), new CmdParams("posMinor"), 
                    new CmdParams("dirPMajor"), new CmdParams("stdDepth"), new CmdParams("stdLevN"),
                    new CmdParams("stdLevE"), new CmdParams("stdHeading"), new CmdParams("velMajor"), 
                    new CmdParams("velMinor"), new CmdParams("dirVMajor"), new CmdParams("velDown")
                }
            ;
        }
    }
}
