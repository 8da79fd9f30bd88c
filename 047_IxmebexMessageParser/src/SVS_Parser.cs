/*
 * Reads the first space-prefixed decimal number in the telegram as SpeedOfSound; no event is
 * raised.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    class SVS_Parser : TelegramParser
    {
        public SVS_Parser()
        {
            ParamList = new List<CmdParams>();
            ParamList.Add(new CmdParams("SpeedOfSound"));
            ConfigureDecoder(@"\x20(?<SpeedOfSound>[0-9]*\.?[0-9]+)");
        }
    }
}
