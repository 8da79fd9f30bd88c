using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Lists the hub machine's serial ports (LSSR); the reply is a SerialList element.
    /// </summary>
    public class ListSerial_Command : InsHub_Command
    {
        public ListSerial_Command(Connection c) : base(c)
        {
            m_cmdId = CommandMnemonics.ListSerial;
        }

        public override string CreateCommand()
        {
            return "LSSR:\r\n";
        }
    }
}
