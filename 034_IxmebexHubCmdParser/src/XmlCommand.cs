/*
 * Handles a command given as a whole XML document rather than a pattern. The constructor parses
 * the text and converts its root element through the helper loader. Execute hands the loaded form
 * to the manager and then fetches the configuration as the reply.
 */
using System;
using System.Xml;

namespace Ixmebex.HubCmdParser
{
    public class XmlCommand: HubParser_Command
    {
        private Ixmebex.Helpers.IXmlLoad m_xl = null;
        private string m_reply;
        /// <summary>
        /// Null until Execute runs, so replying to a valid command before Execute returns null.
        /// </summary>
        private string m_sRet;
        public XmlCommand(IManager m, string sCmd): base(m)
        {
            m_isValid = DecodeCmd(sCmd);
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : FormatError(">Failed - AllInOne");
        }

        override public bool DecodeCmd(string sCmd)
        {
            var doc = new XmlDocument();
            bool isValid = false;
            try {
                // Any exception from parsing or loading is written to the console and leaves the
                // command invalid. No error escapes the constructor.
                doc.LoadXml(sCmd);
                m_xl = Helpers.XmlSupport.XmlLoad(doc.DocumentElement);
                isValid = true;
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }

            return isValid;
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            m_reply = m_manager.LoadCommandFromXml(m_xl);
            // The reply is the configuration text from GetCfg. The LoadCommandFromXml result is
            // kept only in m_reply.
            m_sRet = m_manager.GetCfg();
            return true;
        }
    }

}
