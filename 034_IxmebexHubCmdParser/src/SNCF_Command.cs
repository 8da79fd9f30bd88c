/*
 * Handles SNCF. It captures a single-quoted configuration text, hands it to the manager's
 * LoadConfigurationFromXml, and replies with an empty string on success or a fixed XML error.
 */
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{

    public class SNCF_Command : HubParser_Command
    {
        private string m_configuration;

        public SNCF_Command(IManager m, string sParams): base(m)
        {
            // IgnorePatternWhitespace drops the leading space, so only the quoted part must match.
            // With Singleline and a greedy .+, the capture spans line breaks and runs to the last
            // quote in the text.
            ConfigureDecoder(@" '(?<Configuration>.+)'");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            m_manager.LoadConfigurationFromXml(m_configuration);
            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? "" : "<ErrorString Error=\"Failed = SNCF: (configuration as xml)\" />";
        }

        override public bool DecodeCmd(string sParams)
        {
            if(!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);
            m_configuration = m.Groups["Configuration"].Value;
            return true;
        }
    }
}
