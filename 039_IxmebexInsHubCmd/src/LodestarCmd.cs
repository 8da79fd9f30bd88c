/*
 * Sends a caller-supplied command text followed by CRLF, and keeps the whole reply text as the
 * response once it passes the parser check.
 */
using Ixmebex.HubComms;
using Ixmebex.HubHelper;

namespace Ixmebex.InsHubCmd
{
    public class LodestarCmd : InsHub_Command
    {
        private readonly string m_sCmd;
        public LodestarCmd(Connection c, string sCmd) : base(c)
        {
            m_sCmd = sCmd;
            m_telegramUid = TelegramUid.Filter_SprintCommand();
            ConfigureDecoder("");
            m_cmdId = CommandMnemonics.LodestarCmd;
        }
        public override string CreateCommand()
        {
            return m_sCmd + "\r\n";
        }
        public override bool DecodeReply(string sReply)
        {
            if (!CommandParser.IsMatch(sReply)) return false;
            // The raw reply string is stored as the response, not a parsed object.
            m_oResp = sReply;

            return true;
        }

    }
}
