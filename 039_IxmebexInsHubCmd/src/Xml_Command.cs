/*
 * Sends any caller text as one command line, then parses the reply as XML into the generic
 * response.
 */
using System;
using System.Xml;
using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    public class Xml_Command : InsHub_Command
    {
        private readonly string m_message;

        public Xml_Command(Connection c, string msg) : base(c)
        {
            m_message = msg;
            m_cmdId = CommandMnemonics.XmlCommand;
        }
        public override string CreateCommand()
        {
            // Only CRLF is added, so the caller supplies the complete command text.
            return  m_message + "\r\n";
        }
        public override bool DecodeReply(string sReply)
        {
            // A reply that fails to parse leaves m_oResp unchanged, and the method returns false.
            try
            {
                // Example: "<a>\r\n</a>" becomes "<a></a>" before loading. A lone "\n" is kept.
                var s = sReply.Replace("\r\n", "");
                var d = new XmlDocument();
                d.LoadXml(s);
                m_oResp = d;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
