/*
 * Captures each part of a text message sentence as a plain string: talker letters, total and
 * sentence numbers, message id, text and the two-character checksum.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Class that decodes $GPTXT text message sentences
    /// </summary>
    public class TXT_Parser : TelegramParser
    {
        public TXT_Parser()
        {
            ParamList = new List<CmdParams>();
            ParamList.Add(new CmdParams("Header"));
            ParamList.Add(new CmdParams("Total"));
            ParamList.Add(new CmdParams("Sentence"));
            ParamList.Add(new CmdParams("TxtId"));
            ParamList.Add(new CmdParams("Text"));
            ParamList.Add(new CmdParams("CheckSum"));

            // Text may hold only letters, digits, spaces and colons, and the line must end in CR
            // LF; otherwise Decode returns false.
            ConfigureDecoder(@"\$(?<Header>[a-zA-Z][a-zA-Z])TXT,(?<Total>[0-9][0-9]),(?<Sentence>[0-9][0-9]),(?<TxtId>[0-9][0-9]),(?<Text>[A-Za-z0-9 :]+)\*(?<CheckSum>[a-zA-Z0-9][a-zA-Z0-9])\r\n");//Match $GPTXT,01,01,02,ixmebex*77
        }

    }
    
}
