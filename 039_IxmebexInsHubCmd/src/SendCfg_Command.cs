/*
 * Sends configuration text to the hub wrapped in single quotes, then reads back the file name the
 * hub reports.
 */
using System.Text.RegularExpressions;
using Ixmebex.HubComms;

namespace Ixmebex.InsHubCmd
{
    public class SendCfg_Command : InsHub_Command
    {
        public SendCfg_Command(Connection c, string configuration) : base(c)
        {
            Configuration = configuration;
            ConfigureDecoder(@">(?<Command>SNCF:)FL?(?<File>[A-Za-z0-9_]*\.xml)\r?\n?");
            
        }

        /// <summary>
        /// Outside code can set the configuration but not read it back.
        /// </summary>
        public string Configuration { private get; set; }
        /// <summary>
        /// The file name stays null until a matching reply decodes.
        /// </summary>
        public string File { get; private set; }

        public override string CreateCommand()
        {
            // No line terminator is appended here. For example, "abc" gives "SNCF: 'abc'".
            return "SNCF: '" + Configuration + "'";
        }
        public override bool DecodeReply(string sReply)
        {
            if (!CommandParser.IsMatch(sReply)) return false;
            var line = CommandParser.Match(sReply);
            File = line.Groups["File"].Value;
            return true;
        }
    }
}
