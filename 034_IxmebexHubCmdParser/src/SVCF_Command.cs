/*
 * Handles SVCF, a parameterless command. Execute asks the manager to save the configuration and
 * keeps the returned value in m_sFile. The reply is empty on success, or a fixed XML error.
 */
namespace Ixmebex.HubCmdParser
{
    class SVCF_Command : HubParser_Command
    {
        public string m_sFile = "";

        public SVCF_Command(IManager m, string sParams): base(m)
        {
            ConfigureDecoder(@"[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            m_sFile = m_manager.SaveCfg();
            return true;
        }

        override public string CreateReply()
        {
            return !IsValid()? "<ErrorString Error=\"Failed - SVCF:\" />" : "";
        }

        override public bool DecodeCmd(string sParams)
        {
            // Any input matches, since the pattern can match zero characters.
            return CommandParser.IsMatch(sParams);
        }
    }
}
