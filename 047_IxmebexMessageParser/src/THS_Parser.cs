using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Class that decodes that $GPTHS messages sentence returns the *true* heading and fix mode indicator if any
    /// </summary>
    public class THS_Parser : TelegramParser
    {
        public THS_Parser()
        {
            ParamList = new List<CmdParams>();
            ParamList.Add(new CmdParams("Heading"));
            ConfigureDecoder(@"\$[a-zA-Z][a-zA-Z]THS,(?<Heading>[0-9]+[\.][0-9]+),[a-zA-Z]\*[a-zA-Z0-9][a-zA-Z0-9]\r\n");//Match: $GPTHS,103.30,M*1E
		}
    }

}
