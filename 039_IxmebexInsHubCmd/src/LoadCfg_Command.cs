/*
 * Asks the hub to load a named configuration file, then reads back the file name that the hub
 * echoes.
 */
using System.Text.RegularExpressions;
using Ixmebex.HubComms;
namespace Ixmebex.InsHubCmd
{
    public class LoadCfg_Command : InsHub_Command
    {
        public string m_sFile;
        public LoadCfg_Command(Connection c, string sFileName) : base(c)
        {
            m_sFile = sFileName;
            // A reply matches if it contains ">" then "LDCF:", then "F" with an optional "L", then
            // a name made of letters, digits or underscores ending in ".xml".
            ConfigureDecoder(@">(?<Command>LDCF:)FL?(?<File>[A-Za-z0-9_]*\.xml)\r?\n?");
            m_cmdId = CommandMnemonics.LoadCfg;
        }
        public override string CreateCommand()
        {
            return "LDCF:FL" + m_sFile + "\r\n";
        }
        public override bool DecodeReply(string sReply)
        {
            if (!CommandParser.IsMatch(sReply)) return false;
            var line = CommandParser.Match(sReply);
            // The echoed name replaces the requested one. For example, ">LDCF:FLcfg_1.xml\r\n"
            // sets m_sFile to "cfg_1.xml".
            m_sFile = line.Groups["File"].Value;
            return true;
        }
    }
}
