/*
 * Splits a date and time sentence ending in ZDA into hour, minute, second, fractional second, day,
 * month, year and two-digit zone fields. DecimalSeconds may be empty and is then left unset. There
 * is no checksum group and no event.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    // Message Example   : $GPZDA,061216,06,10,2012,00.00,*4F
    class ZDA_Parser : TelegramParser
    {
		public ZDA_Parser()
        {
            ParamList = new List<CmdParams>();
            ParamList.Add(new CmdParams("Hours"));
            ParamList.Add(new CmdParams("Minutes"));
            ParamList.Add(new CmdParams("Seconds"));
            ParamList.Add(new CmdParams("DecimalSeconds"));
            ParamList.Add(new CmdParams("Day"));
            ParamList.Add(new CmdParams("Month"));
            ParamList.Add(new CmdParams("Year"));
            ParamList.Add(new CmdParams("LocalZoneHours"));
            ParamList.Add(new CmdParams("LocalZoneMinutes"));

            this.ConfigureDecoder(@"(\$.+ZDA,(?<Hours>\d{2})(?<Minutes>\d{2})(?<Seconds>\d{2})\.?(?<DecimalSeconds>\d*)?,(?<Day>\d{2}),(?<Month>\d{2}),(?<Year>\d{4}),(?<LocalZoneHours>\d{2}),(?<LocalZoneMinutes>\d{2}))");
        }

    }
}
