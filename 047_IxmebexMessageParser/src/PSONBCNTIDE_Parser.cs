using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Parser registered for the $PSONBCNTIDE (beacon tide) telegram. The sentence layout is not
    /// given anywhere in this code base, so no decoder is configured and Decode rejects the
    /// telegram (see the README).
    /// </summary>
    public class PSONBCNTIDE_Parser : TelegramParser
    {
        public PSONBCNTIDE_Parser()
        {
            ParamList = new List<CmdParams>();
        }
    }
}
