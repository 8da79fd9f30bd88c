/*
 * Switches hub monitoring on or off, and stores the raw reply once it matches the expected
 * acknowledgement.
 */
using Ixmebex.HubComms;
namespace Ixmebex.InsHubCmd
{
    public class MNHB_Command : InsHub_Command
    {
        private readonly bool m_bOn;

        public MNHB_Command(Connection c, bool bOn) : base(c)
        {
            m_bOn = bOn;
            // The pattern needs ">" then "O" followed by one or more "N" or "F" characters, so
            // both ">ON" and ">OFF" match.
            ConfigureDecoder(@">(?<On>O[NF]+)\r?\n?");
            m_cmdId = CommandMnemonics.MonitorHub;
        }

        public override string CreateCommand()
        {
            // A true flag gives "MNHB:ON\r\n" and a false flag gives "MNHB:OFF\r\n".
            return "MNHB:" + (m_bOn ? "ON" : "OFF") + "\r\n";
        }
        public override bool DecodeReply(string sReply)
        {
            if (!CommandParser.IsMatch(sReply)) return false;
            m_oResp = sReply;

            return true;
        }

    }
}
