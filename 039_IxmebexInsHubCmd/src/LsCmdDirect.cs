/*
 * Sends a raw command text ended by a lone carriage return. Received bytes go straight into the
 * shared parser's byte-stuffed path instead of the default reply handling.
 */
using Ixmebex.HubComms;
using Ixmebex.HubHelper;

namespace Ixmebex.InsHubCmd
{
    public class LsCmdDirect : InsHub_Command
    {
        private readonly string m_sCmd;

        public LsCmdDirect(Connection c, string sCmd) : base(c)
        {
            m_sCmd = sCmd;
            m_telegramUid = TelegramUid.Filter_SprintCommand();
            ConfigureDecoder("");
            // Uses the same mnemonic as LodestarCmd, so the two cannot be told apart by command
            // id.
            m_cmdId = CommandMnemonics.LodestarCmd;
        }
        public override string CreateCommand()
        {
            return m_sCmd + "\r";
        }
        /// <summary>
        /// Each byte of every received chunk is passed to ProcessByteStuffed in arrival order, and
        /// the method returns false whatever the data holds.
        /// </summary>
        protected override bool ReceiveReply(ref byte[] data)
        {
            foreach (var b in data)
            {
                m_parser.ProcessByteStuffed(b);
            }
            return false;
        }

        public override bool DecodeReply(string sReply)
        {
            if (!CommandParser.IsMatch(sReply)) return false;
            m_oResp = sReply;

            return true;
        }
    }
}
