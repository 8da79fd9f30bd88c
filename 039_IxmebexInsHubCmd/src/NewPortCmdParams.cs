/*
 * Name, format and type text for a new-port request, each defaulting to an empty string.
 */
namespace Ixmebex.InsHubCmd
{
    public class NewPortCmdParams
    {
        public string m_sName = "";
        public string m_sFormat = "";
        public string m_sType = "";
    }
}
