using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Enables a pipe (ENPP); the reply is the pipe's configuration.
    /// </summary>
    public class EnablePipe_Command : InsHub_Command
    {
        private readonly ushort m_nId;

        public EnablePipe_Command(Connection c, ushort nId) : base(c)
        {
            m_nId = nId;
            m_cmdId = CommandMnemonics.EnablePipe;
        }

        public override string CreateCommand()
        {
            return "ENPP:ID" + m_nId + "\r\n";
        }
    }
}
