/*
 * Handles LSSR, a parameterless command. It asks the manager to list serial ports and returns that
 * text as the reply, or a fixed XML error when decoding failed.
 */
namespace Ixmebex.HubCmdParser
{
    class LSSR_Command : HubParser_Command
    {
        public string m_sName = "";
        public string m_sRet = "";

        public LSSR_Command(IManager m, string sParams): base(m)
        {
            ConfigureDecoder(@"[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            m_sRet = m_manager.ListSerialPorts();
            return true;
        }

        override public string CreateReply()
        {
            return IsValid() ? m_sRet : "<ErrorString Error=\"Failed - LSSR:\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            // Any input matches, since the pattern can match zero characters.
            return CommandParser.IsMatch(sParams);
        }
    }
}
