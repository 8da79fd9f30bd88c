/*
 * Builds a new-pipe request from NewPipeCmdParams and parses the hub's answer as an XML document,
 * which becomes the response.
 */
using System;

using Ixmebex.HubComms;
using System.Xml;

namespace Ixmebex.InsHubCmd
{
    public class NewPipe_Command : InsHub_Command
    {
        private readonly NewPipeCmdParams m_params;

        public NewPipe_Command(Connection c, NewPipeCmdParams sc) : base(c)
        {
            m_params = sc;
            // No decoder pattern is configured, so only whether the XML loads decides whether a
            // reply is accepted.
            m_cmdId = CommandMnemonics.NewPipe;
        }

        public override string CreateCommand()
        {
            var sCmd = string.Empty;
            // With null params, the command text stays empty.
            if (m_params != null)
            {
                // Example: name "P1", in 3, out 5 and tag "0000" give
                // "NWPP:NMP1,IN3,OT5,FL0000\r\n".
                sCmd = String.Format("NWPP:NM{0},IN{1},OT{2},FL{3}\r\n", m_params.m_sName,
                    m_params.m_nInPort, m_params.m_nOutPort, m_params.m_tag);
            }
                
            return sCmd;
        }

        public override bool DecodeReply(string sReply)
        {
            // CRLF pairs are removed before parsing, and a reply that does not parse returns false.
            try
            {
                var s = sReply.Replace("\r\n", "");
                var d = new XmlDocument();
                d.LoadXml(s);
                // The document is stored only after LoadXml succeeds, so a failed parse keeps the
                // previous response.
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
