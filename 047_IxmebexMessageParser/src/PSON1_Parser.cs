using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Parser registered for the $PSON1 telegram (and its input copy PSON1PST). The sentence
    /// layout is not given anywhere in this code base, so no decoder is configured and Decode
    /// rejects the telegram (see the README).
    /// </summary>
    public class PSON1_Parser : TelegramParser
    {
        public PSON1_Parser()
        {
            ParamList = new List<CmdParams>();
        }
    }
}
