using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    /* 
	 * HDT - Heading - True. Actual vessel heading in degrees True produced by any device or system producing true heading.
	 * principal component is gyrocompass. 
	 * $xxHDT,hhh.h,T*cc

$GPHDT,12.9447,T*37
$GPHDT,12.9406,T*31
$GPHDT,12.9342,T*3A
$GPHDT,12.9298,T*39
$GPHDT,12.9275,T*36
$GPHDT,12.9064,T*35
$GPHDT,12.9209,T*32
$GPHDT,12.9070,T*31
$GPHDT,12.9076,T*39
$GPHDT,12.8943,T*37
$GPHDT,12.8899,T*34
$GPHDT,12.8833,T*31
$GPHDT,12.8718,T*30
$GPHDT,12.8736,T*32
$GPHDT,12.8696,T*3F
$GPHDT,12.8611,T*3D
$GPHDT,12.8471,T*3B
$GPHDT,12.8464,T*39
$GPHDT,12.8262,T*3C
$GPHDT,12.8125,T*36
$GPHDT,12.8043,T*3D
$GPHDT,12.7936,T*3E
$GPHDT,12.7870,T*31
$GPHDT,12.7764,T*38
$GPHDT,12.7447,T*3B
$GPHDT,12.7296,T*30
$GPHDT,12.7247,T*3B
$GPHDT,12.7191,T*38
$GPHDT,12.7136,T*37
$GPHDT,12.7142,T*32
$GPHDT,12.7124,T*38
$GPHDT,12.6972,T*3E
$GPHDT,12.6882,T*3F
$GPHDT,12.7032,T*3E
$GPHDT,12.7053,T*3C
$GPHDT,12.6937,T*37
$GPHDT,12.7029,T*38
$GPHDT,12.7056,T*35
$GPHDT,12.6953,T*35
$GPHDT,12.6911,T*37
$GPHDT,12.6895,T*3A
$GPHDT,12.6753,T*36
$GPHDT,12.6685,T*3D
$GPHDT,12.6616,T*35
$GPHDT,12.6808,T*3D
$GPHDT,12.6748,T*32
$GPHDT,12.6694,T*35
$GPHDT,12.6800,T*32
$GPHDT,12.6619,T*31
$GPHDT,12.6506,T*30
$GPHDT,12.6380,T*3B
$GPHDT,12.6375,T*3E

	 */

    /// <summary>
    /// HEHDT message parser
    /// </summary>
    public class HEHDT_Parser : TelegramParser
    {
        public HEHDT_Parser()
        {
            ParamList = new List<CmdParams> { new CmdParams("Heading") };
            // This needs the two-letter talker, a heading that contains a decimal point, and a
            // trailing CR LF. Without the line ending the telegram does not match.
            ConfigureDecoder("\\$[a-zA-Z][a-zA-Z]HDT,(?<Heading>[0-9]+[\\.][0-9]+),[a-zA-Z]\\*[a-zA-Z0-9][a-zA-Z0-9]\\r\\n");
        }
    }
}
