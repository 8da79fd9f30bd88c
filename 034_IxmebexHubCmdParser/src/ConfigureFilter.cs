/*
 * Sets the filter of one port picked by name or id. DecodeCmd resolves the port id and keeps the
 * filter text; a name is looked up through the manager at decode time. Execute passes both to
 * ConfigPortFilter.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{
    public class ConfigureFilter : HubParser_Command
   {
       private string m_reply;

       private ushort m_id;
       private string m_filter;

       public ConfigureFilter(IManager m, string sParams) : base(m)
        {
            // The filter is everything after ",CF " up to the last comma on the line, since .* is
            // greedy. So "ID3,CF <f a='1,2'/>," gives the filter <f a='1,2'/>.
            ConfigureDecoder(@"[ ]*((NM[ ]*?(?<Name>[A-Za-z0-9_]+))|(ID[ ]*?(?<Id>[0-9]+)))[ ]*,CF (?<Filter>.*),");

            m_isValid = DecodeCmd(sParams);
        }


        public override bool Execute()
        {
            if (!IsValid())
            {
                return false;
            }
            m_reply = m_manager.ConfigPortFilter(m_id, m_filter);
            // GetPort is called only when ConfigPortFilter returned text. With an empty reply,
            // Execute returns at once.
            if (string.IsNullOrEmpty(m_reply))
            {
                return true;
            }
            m_manager.GetPort(m_id);
            return true;
        }

        public override string CreateReply()
        {
            if (IsValid())
            {
                return m_reply;

            }
            return "<ErrorString Error=\"Failed = CFFI:ID PortId,CF (filter settings as xml),\" />";
            
        }

        public sealed override bool DecodeCmd(string sParams)
        {
           if (!CommandParser.IsMatch(sParams))
                return false;

            Match parts = CommandParser.Match(sParams);
            Group nameId = parts.Groups["Id"];

            if (nameId.Success)
            {
                if (!ushort.TryParse(nameId.Value, out m_id))
                    return false;
            }
            else
                m_id = m_manager.PortNameToId(parts.Groups["Name"].Value);
            m_filter = parts.Groups["Filter"].Value;
            return true;
        }

    }
}
