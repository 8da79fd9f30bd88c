/*
 * Parses a fixed-width motion telegram into Roll, Pitch and Heave, scaling every numeric read down
 * by 100.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    public class TSS1_Parser : TelegramParser
    {
        public TSS1_Parser()
        {
            ParamList = new List<CmdParams>();
            ParamList.Add(new CmdParams("Roll"));
            ParamList.Add(new CmdParams("Pitch"));
            ParamList.Add(new CmdParams("Heave"));

            //HH IIIII YYYYY M XXXXX ZZZZ <cr><lf>
            ConfigureDecoder(@":(?<a1>[a-fA-F0-9][a-fA-F0-9])(?<a2>[a-fA-F0-9][a-fA-F0-9][a-fA-F0-9][a-fA-F0-9])\s(?<Heave>[\s-][0-9][0-9][0-9][0-9])(?<a4>[a-zA-Z])(?<Roll>[\s-][0-9][0-9][0-9][0-9])(?<Pitch>\s[\s-][0-9][0-9][0-9][0-9])\r\n");
        }

        public override double DGetParam(string sName)
        {
            // Every name is divided, so Heave "-0123" gives -1.23, and a missing or unparsable
            // field gives 0.
            return base.DGetParam(sName) / 100;
        }

        public override double DGetParam(string sName, out bool bValid)
        {
            return base.DGetParam(sName, out bValid) / 100;
        }
    }
}
