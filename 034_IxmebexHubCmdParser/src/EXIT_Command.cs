/*
 * Handles the parameterless EXIT command. When valid, Execute asks the manager to exit the
 * application and keeps the returned text as the reply; otherwise CreateReply returns a fixed XML
 * error.
 */
namespace Ixmebex.HubCmdParser
{
    class EXIT_Command : HubParser_Command
    {
        public string m_sRet = "";

        public EXIT_Command(IManager m, string sParams) : base(m)
        {
            ConfigureDecoder(@"[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
            
        }

        override public bool Execute()
        {
            bool bRet = false;
            if (IsValid())
            {
                m_sRet = m_manager.ExitApp();
                bRet = true;
            }
            return bRet;
        }

        override public string CreateReply()
        {
            string s = "<ErrorString Error=\"Failed - EXIT:\" />";
            if (IsValid())
                s = m_sRet;

            return s;
        }

        override public bool DecodeCmd(string sParams)
        {
            // The unanchored pattern can match zero characters, so any parameter text, even an
            // empty string, decodes as valid.
            return CommandParser.IsMatch(sParams);
        }
    }
}
