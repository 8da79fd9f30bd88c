/*
 * Parses a fixed-width motion telegram starting with :R into Roll, Pitch and Heave; numeric reads
 * are scaled down by 1000.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    public class TSS3_Parser : TelegramParser
    {
        public TSS3_Parser()
        {
            ParamList = new List<CmdParams>();
            ParamList.Add(new CmdParams("Roll"));
            ParamList.Add(new CmdParams("Pitch"));
            ParamList.Add(new CmdParams("Heave"));

            ConfigureDecoder(@":R(?<a1>[\s-][0-9][0-9][0-9][0-9])[ ](?<Heave>[\s-][0-9][0-9][0-9][0-9])(?<a3>[HhFf])(?<Roll>[\s-][0-9][0-9][0-9][0-9])[ ](?<Pitch>[\s-][0-9][0-9][0-9][0-9])\r\n");
        }

        public override double DGetParam(string sName)
        {
            // Example: Roll "-1234" gives -1.234. A leading space in place of a sign is accepted
            // by double parsing, so " 0500" gives 0.5.
            return base.DGetParam(sName) / 1000;
        }

        public override double DGetParam(string sName, out bool bValid)
        {
            return base.DGetParam(sName, out bValid) / 1000;
        }
    }
}
