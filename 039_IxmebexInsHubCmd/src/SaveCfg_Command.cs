/*
 * Asks the hub to save its configuration without naming a file, then learns the chosen file name
 * from the echoed reply.
 */
using System.Text.RegularExpressions;
using Ixmebex.HubComms;
namespace Ixmebex.InsHubCmd
{
    public class SaveCfg_Command : InsHub_Command
    {
        public string m_sFile;
        public SaveCfg_Command(Connection c) : base(c)
        {
            // The field stays empty until a reply decodes.
            m_sFile = "";
            // Same pattern shape as the load command, but it expects "SVCF:" and captures a ".xml"
            // name.
            ConfigureDecoder(@">(?<Command>SVCF:)FL?(?<File>[A-Za-z0-9_]*\.xml)\r?\n?");
            m_cmdId = CommandMnemonics.SaveCfg;
        }
        public override string CreateCommand()
        {
            return "SVCF:\r\n";
        }
        public override bool DecodeReply(string sReply)
        {
            if (!CommandParser.IsMatch(sReply)) return false;
            var line = CommandParser.Match(sReply);
            // For example, ">SVCF:FLbackup.xml" sets m_sFile to "backup.xml".
            m_sFile = line.Groups["File"].Value;
            return true;
        }
    }
}
