/*
 * Sends a new-port request built from NewPortCmdParams and keeps the hub's XML answer as the
 * response.
 */
using Ixmebex.HubComms;
using System.Xml;

namespace Ixmebex.InsHubCmd
{
    public class NewPort_Command : InsHub_Command
    {
        private readonly NewPortCmdParams m_params;
        public NewPort_Command(Connection c, NewPortCmdParams sc) : base(c)
        {
            m_params = sc;
            m_cmdId = CommandMnemonics.NewPort;
        }

        public override string CreateCommand()
        {
            var sCmd = string.Empty;
            if (m_params != null)
            {
                // Example: name "A", format "F" and type "T" give "NWPT:NMA,FMF,TPT\r\n".
                sCmd = "NWPT:NM" + m_params.m_sName + ",FM" + m_params.m_sFormat + ",TP" + m_params.m_sType + "\r\n";
                
            }
            return sCmd;
        }

        public override bool DecodeReply(string sReply)
        {
            // This method has no try/catch and does not strip CRLF, so a malformed reply makes
            // LoadXml throw an XmlException to the caller.
            var d = new XmlDocument();
            d.LoadXml(sReply);
            m_oResp = d;

            return true;
        }
    }
}
