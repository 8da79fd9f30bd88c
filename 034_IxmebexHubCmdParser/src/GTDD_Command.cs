/*
 * Handles GTDD, a parameterless command. Execute fetches dongle information from the manager, and
 * CreateReply returns that text, or a fixed XML error when decoding failed.
 */
namespace Ixmebex.HubCmdParser
{
    class GTDD_Command : HubParser_Command
    {
        public string m_sRet = "";

        public GTDD_Command(IManager m, string sParams): base(m)
        {
            ConfigureDecoder(@"[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

                m_sRet = m_manager.GetDongleInfo();
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : "<ErrorString Error=\"Failed - Flush:&lt;file&gt;\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
             // As with the other parameterless commands, a pattern that can match zero characters
             // accepts any text.
             return CommandParser.IsMatch(sParams);
        }
    }
}
