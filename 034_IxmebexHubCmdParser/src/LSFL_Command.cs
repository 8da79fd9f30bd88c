/*
 * Handles LSFL, a parameterless command. It asks the manager to list files and returns that
 * listing as the reply, or a fixed XML error when decoding failed.
 */
namespace Ixmebex.HubCmdParser
{
    class LSFL_Command : HubParser_Command
    {
        public string m_sName = "";
        public string m_sRet = "";

        public LSFL_Command(IManager m, string sParams): base(m)
        {
            ConfigureDecoder(@"[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            m_sRet = m_manager.ListFiles();
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : "<ErrorString Error=\"Failed - LSFL:\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            // Any input matches, since the pattern can match zero characters.
            return CommandParser.IsMatch(sParams);
        }
    }
}
