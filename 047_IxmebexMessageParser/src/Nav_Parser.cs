/*
 * Holds the named fields of a binary navigation record. It configures no regex, so the inherited
 * text Decode returns false; values arrive from Nav_BinParser, which writes them by list index and
 * sets MessageCounter.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
	class Nav_Parser : TelegramParser, INavMessage, IProcessNavMessage
    {
        public Nav_Parser()
        {
			// Order matters: Nav_BinParser fills entries 0 to 17 by position, so inserting a name
			// shifts every later value.
			ParamList = new List<CmdParams>();
			ParamList.Add(new CmdParams("SysTime"));
            ParamList.Add(new CmdParams("Latitude"));
			ParamList.Add(new CmdParams("Longitude"));
			ParamList.Add(new CmdParams("Depth"));
			ParamList.Add(new CmdParams("Altitude"));
			ParamList.Add(new CmdParams("Roll"));
			ParamList.Add(new CmdParams("Pitch"));
			ParamList.Add(new CmdParams("Heading"));
			ParamList.Add(new CmdParams("Vx"));
			ParamList.Add(new CmdParams("Vy"));
			ParamList.Add(new CmdParams("Vz"));
			ParamList.Add(new CmdParams("Wx"));
			ParamList.Add(new CmdParams("Wy"));
			ParamList.Add(new CmdParams("Wz"));
			ParamList.Add(new CmdParams("Ax"));
			ParamList.Add(new CmdParams("Ay"));
			ParamList.Add(new CmdParams("Az"));
			ParamList.Add(new CmdParams("Mode"));
			ParamList.Add(new CmdParams("ModeFlags"));
        }
        public long MessageCounter { get; set; }
	}
}
