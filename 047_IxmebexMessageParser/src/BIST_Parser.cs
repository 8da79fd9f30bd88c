/*
 * Declares the seven parameter slots that BIST_BinParser.Decode fills by index, so their order
 * must match the first element of each s_pack tuple; no decode pattern is configured here.
 */
namespace Ixmebex.MessageParser
{
    public class BIST_Parser : TelegramParser
    {
        public BIST_Parser()
        {
            // generate the list of params in the message
            ParamList = new System.Collections.Generic.List<CmdParams>()
            {
                new CmdParams("timeTag"),  // index 0 
                new CmdParams("fwVersion"), // 1 
                new CmdParams("IMU"),		// 2 
                new CmdParams("Comms"),     // 3 
                new CmdParams("CCA"),       // 4 
                new CmdParams("AHRS"),      // 5 
                new CmdParams("AINS")      // 6
            };
        }
    }
}
