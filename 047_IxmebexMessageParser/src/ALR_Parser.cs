/*
 * Builds a parser for ALR alarm sentences by naming ten parameters and giving ConfigureDecoder a
 * pattern whose named groups use the same ten names.
 */
namespace Ixmebex.MessageParser
{
    public class ALR_Parser : TelegramParser
    {
        public ALR_Parser()
        {
            ParamList = new System.Collections.Generic.List<CmdParams>()
            {
                new CmdParams("Header"),
                new CmdParams("Hours"),
                new CmdParams("Minutes"),
                new CmdParams("Seconds"),
                new CmdParams("CentiSecs"),
                new CmdParams("AlarmNo"),
                new CmdParams("Condition"),
                new CmdParams("AckState"),
                new CmdParams("Text"),
                new CmdParams("CheckSum")
            };

            // Condition and acknowledgement each accept only A or V, and the text allows only
            // letters, digits, space and :=.(). A trailing CR LF is required, and the time
            // 123456.78 splits into 12, 34, 56 and 78.
            ConfigureDecoder(@"\$(?<Header>[a-zA-Z][a-zA-Z])ALR,(?<Hours>[0-9][0-9])(?<Minutes>[0-9][0-9])(?<Seconds>[0-9][0-9])[\.](?<CentiSecs>[0-9][0-9]),(?<AlarmNo>[0-9]+),(?<Condition>[AV]),(?<AckState>[AV]),(?<Text>[A-Za-z0-9 :=.()]+)\*(?<CheckSum>[a-zA-Z0-9][a-zA-Z0-9])\r\n");
        }
    }
}
