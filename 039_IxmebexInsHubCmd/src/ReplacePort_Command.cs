/*
 * Sends a replace-port request whose fields come from ReplacePortCmdParams, and keeps the XML
 * reply both in m_xml and as the generic response.
 */
using Ixmebex.HubComms;
using System.Xml;

namespace Ixmebex.InsHubCmd
{
    public class ReplacePort_Command : InsHub_Command
    {
        public XmlDocument m_xml;
        protected ReplacePortCmdParams m_params;

        public ReplacePort_Command(Connection c, ReplacePortCmdParams p) : base(c)
        {
            m_params = p;
            // Uses the NewPort mnemonic, the same one as NewPort_Command.
            m_cmdId = CommandMnemonics.NewPort;
        }

        public override string CreateCommand()
        {
            var sCmd = string.Empty;
            if (m_params != null)
            {
                // Example: "RPPT:ID2,BD9600,PTCOM1,FMF1,TPSerial\r\n".
                sCmd = $"RPPT:{m_params.GetParams()}\r\n";
            }
            return sCmd;
        }

        public override bool DecodeReply(string sReply)
        {
            // m_xml is replaced before parsing, so a malformed reply leaves an empty document in
            // m_xml while LoadXml throws to the caller.
            m_xml = new XmlDocument();
            m_xml.LoadXml(sReply);
            m_oResp = m_xml;
            return true;
        }

    }
}
