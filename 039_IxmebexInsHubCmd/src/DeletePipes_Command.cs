using System.Collections.Generic;
using System.Linq;
using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Deletes several pipes with one DLPP, the ids comma separated.
    /// </summary>
    public class DeletePipes_Command : InsHub_Command
    {
        private readonly ushort[] m_pipes;

        public DeletePipes_Command(Connection c, IEnumerable<ushort> pipes) : base(c)
        {
            m_pipes = pipes.ToArray();
            m_cmdId = CommandMnemonics.DeletePipes;
        }

        public override string CreateCommand()
        {
            return "DLPP:ID" + string.Join(",", m_pipes) + "\r\n";
        }
    }
}
