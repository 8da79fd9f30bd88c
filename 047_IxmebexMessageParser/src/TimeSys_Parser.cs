using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    class TimeSys_Parser : TelegramParser
    {
		public TimeSys_Parser()
		{
			ParamList = new List<CmdParams>();
			ParamList.Add(new CmdParams("sysTime"));  // system time
			ParamList.Add(new CmdParams("utcTime"));  // UTC time value for actual ...
			ParamList.Add(new CmdParams("timeSinceUpdate"));  // 48bit value of counts made since last time sync update time
			ParamList.Add(new CmdParams("stdDev"));  // 32 bit float value that contains the standard deviation information
			// Index 4 is filled from a single raw byte by the binary decoder, so it must stay
			// fifth.
			ParamList.Add(new CmdParams("Source"));  // Specifies source of last time update ( 0 = NoUpdate, 1 = MegaPPS, 2 = SoftPPS, 3 = HardPPS, 4 = NTP )
		}
	}
}
