/*
 * Parses a sound speed sentence in which Depth may be empty, SpeedOfSound is required and Units
 * must be M or F. The base Decode stores the values and no event is raised.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    class PSONSS_Parser : TelegramParser
    {
        public PSONSS_Parser()
        {
            ParamList = new List<CmdParams>();
            ParamList.Add(new CmdParams("Depth"));
            ParamList.Add(new CmdParams("SpeedOfSound"));
            ParamList.Add(new CmdParams("Units"));

            ConfigureDecoder(@"(\$PSONSS,(?<Depth>[-+]?[0-9]+\.?[0-9]*)?,(?<SpeedOfSound>[0-9]+\.?[0-9]*),(?<Units>[MF])\*(?<Checksum>[a-fA-F0-9]*))");
        }
    }
}
