using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Ixmebex.A5Wrapper;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Base of the commands that the UI queues for the hub (management link) or for the unit (SPRINT
    /// command link). A command builds its text with CreateCommand (or its bytes with CreateBinary),
    /// the owning port sends it, and the reply reaches the subscribers through FireReply.
    /// </summary>
    public abstract class InsHub_Command
    {
        public enum CommandMnemonics
        {
            Unknown,
            LodestarCmd,
            XmlCommand,
            MonitorHub,
            LoadCfg,
            SaveCfg,
            SaveAs,
            GetConfig,
            GetStatus,
            GetDongleInfo,
            Exit,
            ConfigLogging,
            GetLogFile,
            FlushLogs,
            CfgPortLogging,
            CfgPortFilter,
            ListSerial,
            ListFiles,
            NewPort,
            NewNetServerConfig,
            ConfigPort,
            DeletePort,
            ConnectPort,
            DISCONNECT,
            NewPipe,
            ConfigPipe,
            EnablePipe,
            DisablePipe,
            DeletePipe,
            DeletePipes
        }

        public delegate void ReplyHandler(InsHub_Command pSender, object oResp);

        protected Connection m_connection;
        protected TelegramUid m_telegramUid = TelegramUid.Filter_Manager();
        protected CommandMnemonics m_cmdId = CommandMnemonics.Unknown;
        protected readonly ParseByteStream m_parser = new ParseByteStream();
        protected object m_oResp;

        protected InsHub_Command(Connection c)
        {
            m_connection = c;
            ConfigureDecoder("");
            m_parser.SubscribeToTelegramReceived(TelegramReceived);
        }

        public CommandMnemonics CmdId => m_cmdId;

        protected Regex CommandParser { get; private set; }

        public void ConfigureDecoder(string sRegularExpressionDecode)
        {
            CommandParser = new Regex(sRegularExpressionDecode,
                RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled |
                RegexOptions.Singleline | RegexOptions.CultureInvariant);
        }

        public abstract string CreateCommand();

        public virtual bool IsBinary()
        {
            return false;
        }

        public virtual byte[] CreateBinary()
        {
            return Encoding.ASCII.GetBytes(CreateCommand());
        }

        /// <summary>
        /// Reads the reply text; the default keeps it as an XmlDocument when it parses.
        /// </summary>
        public virtual bool DecodeReply(string sReply)
        {
            try
            {
                var d = new XmlDocument();
                d.LoadXml(sReply.Replace("\r\n", ""));
                m_oResp = d;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Data listener for the raw reply bytes: A5 frames go to the parser, whose telegrams are
        /// decoded and fired.
        /// </summary>
        protected virtual bool ReceiveReply(ref byte[] data)
        {
            foreach (var b in data)
            {
                m_parser.ProcessByte(b);
            }
            return false;
        }

        private void TelegramReceived(TelegramWrapper tw)
        {
            if (DecodeReply(Encoding.ASCII.GetString(tw.m_data)))
                FireReply(this, m_oResp);
        }

        private event ReplyHandler ReplyEvent;

        public void SubscribeToReply(ReplyHandler ev)
        {
            ReplyEvent += ev;
        }

        public void UnsubscribeToReply(ReplyHandler ev)
        {
            ReplyEvent -= ev;
        }

        public void FireReply(InsHub_Command pSender, object oResp)
        {
            ReplyEvent?.Invoke(pSender, oResp);
        }

        public override string ToString()
        {
            return IsBinary() ? GetType().Name : CreateCommand().TrimEnd('\r', '\n');
        }
    }
}
