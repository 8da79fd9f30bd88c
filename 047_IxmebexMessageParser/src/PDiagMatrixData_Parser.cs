using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to decode a A5C Diagnostic Matrix telegram.
    /// Command list is too long to implement as string so a preprogrammed class is employed.
    /// Values returned are all double types and cannot be cast as string.
    /// </summary>
    internal class PDiagMatrixData_Parser : TelegramParser
    {
        /// <summary>
        /// Constructor to initialize the command parameter strings. There will be one object
        /// created for each string.
        /// </summary>
        
        public PDiagMatrixData_Parser()
        {
            // This order must match s_pack in PDiagMatrixData_BinParser, because the binary
            // decoder fills parameters by index.
            ParamList = new List<CmdParams>
            {
                new CmdParams("timeTag"),      // 0
                new CmdParams("PDiag1"),       // 1
                new CmdParams("PDiag2"),       // 2
                new CmdParams("PDiag3"),       // 3
                new CmdParams("PDiag4"),       // 4
                new CmdParams("PDiag5"),       // 5
                new CmdParams("PDiag6"),       // 6
                new CmdParams("PDiag7"),       // 7
                new CmdParams("PDiag8"),       // 8
                new CmdParams("PDiag9"),       // 9
                new CmdParams("PDiag10"),      // 10
                new CmdParams("PDiag11"),      // 11
                new CmdParams("PDiag12"),      // 12
                new CmdParams("PDiag13"),      // 13
                new CmdParams("PDiag14"),      // 14
                new CmdParams("PDiag15"),      // 15
                new CmdParams("PDiag16"),      // 16
                new CmdParams("PDiag17"),      // 17
                new CmdParams("PDiag18"),      // 18
                new CmdParams("PDiag19")       // 19
            };
        }
    }
}
