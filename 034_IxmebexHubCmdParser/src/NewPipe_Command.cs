/*
 * Handles the new-pipe command. The constructor decodes a pipe name, input and output port ids,
 * and a hexadecimal filter from one line. Execute asks the manager to create the pipe, and
 * CreateReply returns the manager's text or a fixed XML error.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    class NewPipe_Command : HubParser_Command
    {
        public ushort m_nIn = 0;
        public ushort m_nOut = 0;
        public string m_sName = "";
        public string m_sFilter = "";
        public string m_sRet = "";

        public NewPipe_Command(IManager m, string sParams): base(m)
        {
            // Fields come in the fixed order NM, IN, OT, FL. IN and OT must be decimal digits and
            // FL hexadecimal digits. For example, 'NMPipeA,IN1,OT2,FL1F' gives name 'PipeA', input
            // 1, output 2 and filter '1F'.
            ConfigureDecoder(@"[ ]*NM[ ]*?(?<Name>[A-Za-z0-9_ ]+),[ ]*IN[ ]*(?<Input>[0-9]+)[ ]*,[ ]*OT[ ]*(?<Output>[0-9]+)[ ]*,[ ]*FL[ ]*(?<Filter>[0-9A-Fa-f]+)[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            m_sRet = m_manager.NewPipe(m_sName, m_nIn, m_nOut, m_sFilter);
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : "<ErrorString Error=\"Failed - NWPP:NM Pipe Name,IN Port Id,OT Port Id,FL Tag\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            if(!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);
            m_sName     = m.Groups["Name"].Value;
            // Port ids above 65535 leave the command invalid.
            if (!ushort.TryParse(m.Groups["Input"].Value, out m_nIn) || !ushort.TryParse(m.Groups["Output"].Value, out m_nOut))
                return false;
            // The filter is passed on as the captured hex text, not as a number.
            m_sFilter   = m.Groups["Filter"].Value;
            return true;
        }
    }
}
