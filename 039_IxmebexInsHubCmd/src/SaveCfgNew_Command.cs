/*
 * Asks the hub to save its configuration under a given file name, then parses the XML reply into
 * m_doc and the response.
 */
using System;
using System.Xml;
using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    public class SaveCfgNew_Command : InsHub_Command
    {
        private readonly string m_sFile;
        public XmlDocument m_doc;

        public SaveCfgNew_Command(Connection c, string sFile) : base(c)
        {
            m_sFile = sFile;
            m_cmdId = CommandMnemonics.SaveAs;
        }
        public override string CreateCommand()
        {

            // The command uses lowercase "svcn" and puts a space after "FL". For example, "my.xml"
            // gives "svcn:FL my.xml\r\n".
            return "svcn:FL " + m_sFile + "\r\n";
        }
        public override bool DecodeReply(string sReply)
        {
            var ret = false;
            try
            {
                var s = sReply.Replace("\r\n", "");
                // m_doc is assigned before LoadXml, so a parse failure leaves it as a new empty
                // document, keeps the previous response and returns false.
                m_doc = new XmlDocument();
                m_doc.LoadXml(s);
                m_oResp = m_doc;
                ret = true;
            }
            catch (Exception)
            {

            }
            return ret;
        }
    }
}
