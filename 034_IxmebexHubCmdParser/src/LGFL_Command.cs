/*
 * Handles LGFL, a parameterless command. Execute calls the manager's Flush, and CreateReply
 * returns its text, or a fixed XML error when decoding failed.
 */
namespace Ixmebex.HubCmdParser
{
    class LGFL_Command : HubParser_Command
    {
        public string m_sRet = "";

        public LGFL_Command(IManager m, string sParams) : base(m)
        {
            ConfigureDecoder(@"[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
            
        }

        override public bool Execute()
        {
            if (!IsValid())
                return false;

            m_sRet = m_manager.Flush();
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : "<ErrorString Error=\"Failed - Flush: file\" />"; 
        }

        override public bool DecodeCmd(string sParams)
        {
            // Any input, even an empty one, matches this unanchored pattern.
            return CommandParser.IsMatch(sParams);
        }
    }
}
