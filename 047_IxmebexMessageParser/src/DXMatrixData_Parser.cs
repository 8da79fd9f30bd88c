/*
 * Names the 20 parameter slots, timeTag and then KalState1 to KalState19, that
 * DXMatrixData_BinParser fills by index.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    internal class DXMatrixData_Parser : TelegramParser
    {
        public DXMatrixData_Parser()
        {
            // Order matters here: slot n receives the nth entry of the binary parser's offset
            // table, so inserting or reordering names shifts every decoded value.
            ParamList = new List<CmdParams>
                {    
                    new CmdParams("timeTag"),   new CmdParams("KalState1"),   new CmdParams("KalState2"),   
                    new CmdParams("KalState3"), new CmdParams("KalState4"  ), new CmdParams("KalState5"),   
					new CmdParams("KalState6"), new CmdParams("KalState7"),   new CmdParams("KalState8"),   
					new CmdParams("KalState9"), new CmdParams("KalState10"),  new CmdParams("KalState11"),
                    new CmdParams("KalState12"),new CmdParams("KalState13"),  new CmdParams("KalState14"),
                    new CmdParams("KalState15"),new CmdParams("KalState16"),  new CmdParams("KalState17"),
                    new CmdParams("KalState18"),new CmdParams("KalState19") 
                }
            ;
        }
    }
}
