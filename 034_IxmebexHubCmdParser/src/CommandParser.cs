/*
 * Turns one line of hub command text into a command object and runs it. ProcessCmd takes the
 * mnemonic before the first colon and matches it case-insensitively against the known mnemonics.
 * It then builds the matching command class with the rest of the text, and that constructor
 * decodes it at once; text starting with "<" becomes an XML command instead. A valid command is
 * executed straight away, so the returned object already holds its result and its CreateReply can
 * be called directly.
 */
using System;
using System.Linq;

namespace Ixmebex.HubCmdParser
{
    public class CommandParser
    {
        protected IManager m_manager;
        /// <summary>
        /// InvalidCmd comes first and so has the value 0, the enum default. ConvertToCmd returns it
        /// for an unknown mnemonic because FirstOrDefault yields the default when nothing matches.
        /// </summary>
        public enum CommandMnemonics
        {
            InvalidCmd,
            LDCF,
            SNCF,
            SVCF,
            SVCN,
            GTCF,
            EXIT,
            GTST,
            MNHB,
            CFLG,
            CFPL,
            LGFL,
            GTLG,
            NWPT,
            DLPT,
            CFPT,
            CFFI,
            CNPT,
            DSPT,
            GTPT,
            MNPT,
            LSSR,
            LSFL,
            RPPT,
            NWPP,
            DLPP,
            CFPP,
            GTPP,
            ENPP,
            DSPP,
            GTDD
        }
        /// <summary>
        /// Holds the mnemonics ConvertToCmd searches. InvalidCmd is not in it, so it can come back
        /// only as the default. Each name appears once, so order affects only the search sequence.
        /// </summary>
        public static object[] m_commandList = new object[] {
            CommandMnemonics.CFFI,
            CommandMnemonics.CFPL,
            CommandMnemonics.CFPP,
            CommandMnemonics.CFPT,
            CommandMnemonics.CNPT,
            CommandMnemonics.DLPP,
            CommandMnemonics.DLPT,
            CommandMnemonics.DSPP,
            CommandMnemonics.DSPT,
            CommandMnemonics.ENPP,
            CommandMnemonics.EXIT,
            CommandMnemonics.GTCF,
            CommandMnemonics.GTLG,
            CommandMnemonics.GTPP,
            CommandMnemonics.GTPT,
            CommandMnemonics.GTST,
            CommandMnemonics.LDCF,
            CommandMnemonics.LGFL,
            CommandMnemonics.LSFL,
            CommandMnemonics.LSSR,
            CommandMnemonics.MNHB,
            CommandMnemonics.MNPT,
            CommandMnemonics.NWPP,
            CommandMnemonics.NWPT,
            CommandMnemonics.RPPT,
            CommandMnemonics.SNCF,
            CommandMnemonics.SVCN,
            CommandMnemonics.SVCF,
            CommandMnemonics.CFLG,
            CommandMnemonics.GTDD
        };

        public CommandParser(IManager m)
        {
            m_manager = m;
        }
        protected CommandMnemonics ConvertToCmd(string sCmd)
        {
            // ToUpper makes matching case-insensitive, so "cflg" finds CFLG. Text matching no
            // name, such as "XYZ", yields InvalidCmd.
            sCmd = sCmd.ToUpper();
            return m_commandList.Cast<CommandMnemonics>().FirstOrDefault(p => sCmd == p.ToString());
        }

        public HubParser_Command ProcessCmd(String sCmd)
        {
            HubParser_Command hubParserCommand = null;

            // Text starting with "<" is taken as XML. Its part before the first colon also begins
            // with "<", so it matches no mnemonic and the XmlCommand survives the switch below.
            if (sCmd.StartsWith("<"))
            {
                hubParserCommand = new XmlCommand(m_manager, sCmd);
            }
            // Split always returns at least one piece, so the length check below always passes.
            // Text with no colon gives a single piece and empty parameters.
            string[] t = sCmd.Split(new Char[] { ':' });
            if (t.Length > 0)
            {
                CommandMnemonics cmd = ConvertToCmd(t[0]);
                // Rejoining the pieces after the first restores colons inside the parameters.
                // "CFPT:ID2,TM13:10" splits into "CFPT", "ID2,TM13" and "10", and sGood becomes
                // "ID2,TM13:10".
                string sGood = String.Join(":", t, 1, t.Length - 1);
                // Every mnemonic in m_commandList has a case here. InvalidCmd has none, so an
                // unknown mnemonic leaves hubParserCommand null, or holding the XmlCommand set
                // above.
                switch (cmd)
                {
                    case CommandMnemonics.SNCF:
                        hubParserCommand = new SNCF_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.CFFI:
                        hubParserCommand = new ConfigureFilter(m_manager, sGood);
                        break;
                    case CommandMnemonics.CFLG:
                        hubParserCommand = new CFLG_Command(m_manager, sGood);
                        break;
                   case CommandMnemonics.CFPL:
                        hubParserCommand = new CFPL_Command(m_manager, sGood);
                        break;
                   case CommandMnemonics.CFPP:
                        hubParserCommand = new CFPP_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.CFPT:
                        hubParserCommand = new CFPT_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.CNPT:
                        hubParserCommand = new CNPT_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.DLPP:
                        hubParserCommand = new DLPP_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.DLPT:
                        hubParserCommand = new DLPT_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.DSPP:
                        hubParserCommand = new DSPP_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.DSPT:
                        hubParserCommand = new DSPT_Command( m_manager, sGood);
                        break;
                    case CommandMnemonics.ENPP:
                        hubParserCommand = new ENPP_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.EXIT:
                        hubParserCommand = new EXIT_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.GTCF:
                        hubParserCommand = new GTCF_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.GTLG:
                        hubParserCommand = new GetLogFile_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.GTPP:
                        hubParserCommand = new GTPP_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.GTPT:
                        hubParserCommand = new GTPT_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.GTST:
                        hubParserCommand = new GTST_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.LDCF:
                        hubParserCommand = new LDCF_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.LGFL:
                        hubParserCommand = new LGFL_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.LSFL:
                        hubParserCommand = new LSFL_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.LSSR:
                        hubParserCommand = new LSSR_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.MNHB:
                        hubParserCommand = new MNHB_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.MNPT:
                        hubParserCommand = new MNPT_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.NWPP:
                        hubParserCommand = new NewPipe_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.NWPT:
                        hubParserCommand = new NWPT_Command( m_manager, sGood);
                        break;                 
                    case CommandMnemonics.RPPT:
                        hubParserCommand = new ReplacePort_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.SVCN:
                        hubParserCommand = new SVCN_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.SVCF:
                        hubParserCommand = new SVCF_Command(m_manager, sGood);
                        break;
                    case CommandMnemonics.GTDD:
                        hubParserCommand = new GTDD_Command(m_manager, sGood);
                        break;
                    //important missing default case

                }
            }

            // A null return means no command could be built, so callers have to handle it.
            if (hubParserCommand == null)
            {
                return null;
            }

            // Execute runs only on a command whose constructor decoded its text successfully. Its
            // bool result is discarded here.
            if (hubParserCommand.IsValid())
            {
                hubParserCommand.Execute();
            }
            return hubParserCommand;
        }
    } 
}
