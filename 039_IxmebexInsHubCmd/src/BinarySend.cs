/*
 * Lets a fixed byte array go through the same command queue as the text commands. IsBinary returns
 * true and CreateBinary hands back the stored array as given, while CreateCommand yields an empty
 * string; ToString shows the caller's description instead of the type name the base would show for
 * a binary command.
 */
using Ixmebex.HubComms;
using Ixmebex.HubHelper;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Raw bytes for the unit (command-mode and escape sequences), queued like a text command.
    /// </summary>
    public class BinarySend : InsHub_Command
    {
        private readonly byte[] m_data;
        private readonly string m_sDescription;

        public BinarySend(Connection c, byte[] data, string sDescription) : base(c)
        {
            m_data = data;
            m_sDescription = sDescription;
            // Replaces the base's manager tag with the SPRINT command tag, so this command is
            // tagged for the unit's link, not the hub's.
            m_telegramUid = TelegramUid.Filter_SprintCommand();
            m_cmdId = CommandMnemonics.LodestarCmd;
        }

        public override bool IsBinary()
        {
            return true;
        }

        public override byte[] CreateBinary()
        {
            return m_data;
        }

        public override string CreateCommand()
        {
            return string.Empty;
        }

        public override string ToString()
        {
            return m_sDescription;
        }
    }
}
