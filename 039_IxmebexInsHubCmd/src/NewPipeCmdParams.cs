/*
 * Name, input and output port numbers, and tag text for a new-pipe request; the tag defaults to
 * "0000".
 */
namespace Ixmebex.InsHubCmd
{
    public class NewPipeCmdParams
    {
        public ushort m_nInPort;
        public ushort m_nOutPort;
        public string m_sName = "";
        public string m_tag = "0000";
    }
}
