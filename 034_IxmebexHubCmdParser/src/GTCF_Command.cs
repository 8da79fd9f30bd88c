/*
 * Handles GTCF, a parameterless command whose Execute calls the manager's GetCfg and discards the
 * result. The reply is empty on success and a fixed XML error otherwise.
 */
namespace Ixmebex.HubCmdParser
{
    class GTCF_Command : HubParser_Command
    {

        public GTCF_Command(IManager m, string sParams): base(m)
        {
            ConfigureDecoder(@"[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            m_manager.GetCfg();

            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? "" : "<ErrorString Error=\"Failed - GTCF:\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            // Any input matches, because the pattern can match an empty span.
            return CommandParser.IsMatch(sParams);
        }
    }
}
