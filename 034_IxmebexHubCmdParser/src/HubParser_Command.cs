/*
 * Defines the shared base for hub commands and the named-parameter record that some of them use.
 * Each subclass constructor calls ConfigureDecoder with its pattern, then stores the result of its
 * DecodeCmd in m_isValid. The caller then runs Execute and afterwards CreateReply, which reads
 * what Execute stored. Subclasses that fill m_paramList read it back through GetParamValue and
 * IsParamSet.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Ixmebex.HubCmdParser
{
    /// <summary>
    /// A named parameter slot. The one-argument constructor leaves it unset with an empty value;
    /// the two-argument one marks it set.
    /// </summary>
    public class CmdParams
    {
        public string m_sName;
        public string m_sValue = "";
        public bool m_bSet = false;

        public CmdParams(string sName)
        {
            m_sName = sName;
        }

        public CmdParams(string sName, string sValue)
        {
            m_sName = sName;
            m_sValue = sValue;
            m_bSet = true;
        }
    }

    public abstract class HubParser_Command
    {
        protected IManager m_manager;
        /// <summary>
        /// This stays null unless a subclass creates it. GetParamValue, IsParamSet and SetParam
        /// loop over it, so only such subclasses may call them.
        /// </summary>
        protected List<CmdParams> m_paramList;
        protected bool m_isValid;

        public abstract string CreateReply();
        public abstract bool DecodeCmd(string sCmd);
        public abstract bool Execute();

        protected HubParser_Command(IManager m)
        {
            m_manager = m;
        }

        public bool IsValid()
        {
            return m_isValid;
        }

        protected Regex CommandParser
        {
            get;
            private set;
        }

        /// <summary>
        /// Must run before any use of CommandParser. Under IgnorePatternWhitespace, unescaped
        /// spaces outside a character class are dropped, which is why the patterns write spaces as
        /// [ ]. IgnoreCase lets keywords such as NM or ID match in any case, and Singleline lets
        /// '.' cross line breaks.
        /// </summary>
        public void ConfigureDecoder(string sRegularExpressionDecode)
        {
            CommandParser = new Regex(sRegularExpressionDecode,
                RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled |
                RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Builds an ErrorString element with the message in its Error attribute. The XML writer
        /// escapes characters such as '&lt;' and '&amp;', so callers pass plain text.
        /// </summary>
        protected string FormatError(string sMsg)
        {
            var doc = new XmlDocument();
            var root = doc.CreateElement("ErrorString");
            doc.AppendChild(root);
            var attr = doc.CreateAttribute("Error");
            attr.Value = sMsg;
            root.Attributes.Append(attr);
            return doc.OuterXml;
        }

        /// <summary>
        /// Returns the first matching entry's value, or an empty string when no entry has that
        /// name.
        /// </summary>
        public string GetParamValue(string sName)
        {
            string ret = "";
            foreach (var cmdParams in m_paramList)
            {
                if (cmdParams.m_sName == sName)
                {
                    ret = cmdParams.m_sValue;
                    break;
                }
            }

            return ret;

        }

        protected bool IsParamSet(string sName)
        {
            // FirstOrDefault yields false when no entry has the name.
            return m_paramList.Where(c => c.m_sName == sName).Select(c => c.m_bSet).FirstOrDefault();
        }

        /// <summary>
        /// Updates every entry with that name and reports whether any was found.
        /// </summary>
        protected bool SetParam(string sName, string sValue)
        {
            bool bRet = false;
            foreach (var cmdParams in m_paramList)
            {
                if (cmdParams.m_sName == sName)
                {
                    cmdParams.m_sValue = sValue;
                    cmdParams.m_bSet = true;
                    bRet = true;
                }
            }

            return bRet;
        }
    }

}
