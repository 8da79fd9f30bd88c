/*
 * Sends management commands to a hub over one client stream connection and routes the hub's XML
 * replies back to whoever asked. Each request method builds a command bound to the current
 * connection, attaches the caller's reply handler when there is one, and queues it. The timer
 * callback sends queued commands one at a time, and only while the link is connected and no
 * earlier command is waiting for its answer. ProcessMsg takes every reply, feeds it into the
 * shared hub configuration, handles dongle info, fires the waiting command's handler and clears
 * m_cmd so the next command can go. A static reference exposes the most recently constructed port.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.HubComms;
using Ixmebex.Helpers;
using Ixmebex.InsHubCmd;
using Ixmebex.PageInterfaces;
using Ixmebex.LicenseInfo;

namespace Ixmebex.FeedPages
{
    public class ManagementPort : CommandQueue, IManagementPort
    {
        #region Private data
        /// <summary>
        /// Shared with the ClientStream it was built for; NewConfig changes this object in place,
        /// so the stream built in ResetConnection picks up the new address and socket.
        /// </summary>
        protected ManagementPortCfg  m_config;
        private static IManagementPort s_managementPort;
        /// <summary>
        /// The command that has been sent and is waiting for a reply. While it is non-null the
        /// timer dequeues nothing. It is cleared by ProcessMsg, by the timeout path, and for
        /// SendCfg/SaveCfg on the next tick.
        /// </summary>
        protected InsHub_Command  m_cmd = null;
        /// <summary>
        /// Counts timer ticks for which m_cmd has had no reply. Each send resets it to zero.
        /// </summary>
        protected ushort  m_retryWait = 0;
        #endregion

        #region Constructors
        /// <summary>
        /// The connection is opened at once, and this instance becomes the one GetPort returns,
        /// replacing any earlier port or stub.
        /// </summary>
        public ManagementPort(ManagementPortCfg cfg)
        {
            m_portName   = "Management";
            m_config     = cfg;
            m_connection = new ClientStream(m_config);
            m_connection.AddConnectionStatus(ConnectionHandler);
            m_connection.AddListener(ReceiveReply);
            m_connection.Open();

            SetPort();
        }

        public void NewConfig(ManagementPortCfg cfg)
        {
            // The static Equals also copes with a null address on either side. The connection is
            // rebuilt only when the socket id or the address differs.
            if (cfg.GetSocketId() == m_config.GetSocketId() && 
                Equals(cfg.GetIpAddress(),m_config.GetIpAddress()))
            {
                // nothing has changed
                return;
            }
            Disconnect();
            m_config.SetIpAddress(cfg.GetIpAddress()); 
            m_config.SetSocketId(cfg.GetSocketId());
            ResetConnection();
        }

        private void ResetConnection()
        {
            // The handlers come off the old stream before it is replaced, so that stream can no
            // longer call back into this port; the new stream is built from the updated m_config
            // and opened.
            m_connection.RemoveConnectionStatus(ConnectionHandler);
            m_connection.RemoveListener(ReceiveReply);
            m_connection = new ClientStream(m_config);
            m_connection.AddConnectionStatus(ConnectionHandler);
            m_connection.AddListener(ReceiveReply);
            m_connection.Open();
        }

        private void SetPort()
        {
            s_managementPort = this;
        }

        /// <summary>
        /// This can install any IManagementPort, so GetPort may return an object that is not a
        /// ManagementPort.
        /// </summary>
        internal static void StubSetPort(IManagementPort port)
        {
            s_managementPort = port;
        }

        public static IManagementPort GetPort()
        {
            // This is null until a ManagementPort is constructed or StubSetPort is called.
            return s_managementPort;
        }

        /// <summary>
        /// Each request method below follows the same pattern. With no connection it returns
        /// silently and nothing is queued. Otherwise it builds the command bound to the current
        /// m_connection, subscribes ev only when it is non-null, and queues the command; the reply
        /// reaches ev later through ProcessMsg.
        /// </summary>
        public void SendLogging(LogCfgParams pParams, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new ConfigLogging_Command(m_connection, pParams);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void GetLogFile(ushort nId, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new GetLogFile_Command(m_connection, nId);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        /// <summary>
        /// No handler is taken here, because ProcessMsg never fires a reply for a GTDD message; the
        /// result goes to SprintLicense.ParseDongleInfo.
        /// </summary>
        public void GetDongleInfo()
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new GTDD_Command(m_connection);
            AddCommand(c);
        }

        public void CfgPortLogging(PortLoggingCfg pParams, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new CfgPortLogging_Command(m_connection, pParams);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void CfgPortFilter(PortFilterCfg pParams, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new CfgPortFilter_Command(m_connection, pParams);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void FlushLogs()
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new FlushLogs_Command(m_connection);
            AddCommand(c);
        }

        public void Exit()
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new EXIT_Command(m_connection);
            // This is the only request queued with AddCommand's second argument set to true.
            AddCommand(c, true);
        }

        public void GetConfig(InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;

            InsHub_Command c = new GTCF_Command(m_connection);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void GetStatus(ushort nId, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new GTST_Command(m_connection, nId);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void GetSerialList(InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new ListSerial_Command(m_connection);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void GetFileList(InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new ListFiles_Command(m_connection);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void SaveConfig()
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new SaveCfg_Command(m_connection);
            AddCommand(c);
        }

        public void SaveConfigAs(string sFile)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new SaveCfgNew_Command(m_connection, sFile);
            AddCommand(c);
        }

        /// <summary>
        /// The timer does not wait for this command's reply; see the SendCfg/SaveCfg branch in
        /// m_tmCmd_Elapsed.
        /// </summary>
        public void SendConfig(string configuration)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new SendCfg_Command(m_connection, configuration);
            AddCommand(c);
        }

        public void LoadConfig(string sFile)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new LoadCfg_Command(m_connection, sFile);
            AddCommand(c);
        }

        public void NewPort(NewPortCmdParams pParams, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new NewPort_Command(m_connection, pParams);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void ReplacePort(ReplacePortCmdParams pParams, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new ReplacePort_Command(m_connection, pParams);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void ConfigPort(CfgParamsBase pParams, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new ConfigPort_Command(m_connection, pParams);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void ConfigurePortAndPipes(string cfg, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new Xml_Command(m_connection, cfg);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void DeletePort(ushort nId, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new DeletePort_Command(m_connection, nId);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void ConnectPort(ushort nId, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new ConnectPort_Command(m_connection, nId);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void DisconnectPort(ushort nId, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new DisconnectPort_Command(m_connection, nId);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void EnablePipe(ushort nId, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new EnablePipe_Command(m_connection, nId);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void DisablePipe(ushort nId, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new DisablePipe_Command(m_connection, nId);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void NewPipe(NewPipeCmdParams pParams, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new NewPipe_Command(m_connection, pParams);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void ConfigPipe(CfgParamsBase pParams, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new ConfigPipe_Command(m_connection, pParams);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void DeletePipe(ushort nId, InsHub_Command.ReplyHandler ev)
        {
            if (m_connection == null)
                return;
            InsHub_Command c = new DeletePipe_Command(m_connection, nId);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }

        public void DeletePipes(IEnumerable<ushort> pipes, InsHub_Command.ReplyHandler ev)
        {
            // A null pipe list is ignored in the same way as a missing connection.
            if (m_connection == null || pipes == null)
                return;
            InsHub_Command c = new DeletePipes_Command(m_connection, pipes);
            if (ev != null)
                c.SubscribeToReply(ev);
            AddCommand(c);
        }
        #endregion

        #region Methods
        protected override void ProcessMsg(XmlDocument xDoc)
        {
            bool bDongle = false;
            // Every reply, including ones nobody asked for, goes into the shared configuration
            // first. A reply handler fired below therefore already sees the updated HubConfigMain.
            // The root element's name selects which configuration messages apply.
            HubConfigMain config = HubConfigMain.GetConfig();
            var el = xDoc.DocumentElement;
            if (el != null)
                config.ProcessXml(XmlSupport.XmlLoad(el), HubConfigMain.ConvertMessageToConfigurationMessages(el.Name));
            // A dongle-info reply feeds the licence parser. Its reply handler is never fired; the
            // pending command is cleared only when it is the dongle request itself (the hub also
            // sends GTDD unasked when the licence changes).
            if (xDoc.DocumentElement != null && xDoc.DocumentElement.Name == "GTDD")
            {
                SprintLicense.ParseDongleInfo(xDoc.DocumentElement);
                bDongle = true;
            }

            // With no command outstanding, an unsolicited message stops here after updating the
            // configuration.
            if (m_cmd == null) return;
            if (m_cmd.CmdId == InsHub_Command.CommandMnemonics.DISCONNECT)
            {
                // A waiting DISCONNECT command is cleared by any incoming message, and no handler
                // is fired.
                m_cmd = null;
                return;
            }

            if (!bDongle)
            {
                // An exception thrown by the handler is swallowed. The finally block still clears
                // m_cmd, so a failing handler cannot stall the queue.
                try
                {
                    m_cmd.FireReply(m_cmd, xDoc.DocumentElement);
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    m_cmd = null;
                }
            }
            else if (m_cmd is GTDD_Command)
            {
                // An unsolicited GTDD that arrives while some other command is waiting leaves that
                // command pending for its own reply.
                m_cmd = null;
            }
        }

        public override bool Execute(string sCmd)
        {
            // ASCIIEncoding replaces each non-ASCII character with '?', so text commands must be
            // plain ASCII.
            ASCIIEncoding encoding = new ASCIIEncoding();

            return Execute(encoding.GetBytes(sCmd));
        }

        public override bool Execute(byte[] sCmd)
        {
            if (m_connection == null)
                return false;

            // The result is true whenever a connection object exists; it means the telegram was
            // handed to SendTelegram, not that the hub answered.
            var tele = new Telegram {m_packet = sCmd, MsgTag = TelegramUid.Filter_Manager()};

            SendTelegram(tele);
            return true;
        }

        /// <summary>
        /// The timer is stopped while the tick runs so that ticks cannot overlap, and it is
        /// restarted on every exit path. Example: a GTST command is sent, the retry count is set to
        /// 0, and no reply comes. Ticks 1 to 9 only raise the count. On tick 10 the count is 10,
        /// which exceeds 9, so the link is disconnected and the command is dropped.
        /// </summary>
        protected override void m_tmCmd_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_tmCmd.Stop();
            if (m_connection != null && m_connection.GetStatus() == ConnectionStatus.Connected)
            {
                // A command is dequeued only when none is outstanding, so at most one command is
                // ever waiting for a reply.
                InsHub_Command next = (m_cmd == null) ? DequeueCommand() : null;
                if (next != null)
                {
                    m_cmd = next;
                    SendCommand(m_cmd);
                    m_retryWait = 0;
                    m_tmCmd.Start();
                    // After a send, this path returns early and skips CheckDisconnect.
                    return;
                }
                else if (m_cmd != null)
                {
                    m_retryWait++;

                    // SendCfg and SaveCfg are not waited for. On the first tick where they are
                    // still outstanding they are dropped, and GetConfig(null) is queued, so the
                    // hub's current configuration comes back through ProcessMsg into
                    // HubConfigMain.
                    if ((m_cmd is SendCfg_Command) || (m_cmd is SaveCfg_Command))
                    {
                        m_cmd = null;
                        GetConfig(null);
                    }
                    else if (m_retryWait > 9)
                    {
                        // Commands still in the queue are kept, and they are sent once the link is
                        // connected again.
                        Disconnect();
                        m_cmd         = null;
                        m_retryWait   = 0;
                    }
                }
            }

            else if (m_connection?.GetStatus() == ConnectionStatus.Idle ||
                     m_connection?.GetStatus() == ConnectionStatus.Timeout)
            {
                // Only Idle and Timeout trigger a reopen; other statuses are left alone. A null
                // connection makes both tests false through the ?. operator.
                m_connection.Open();
            }

            CheckDisconnect();
            m_tmCmd.Start();
        }

        /// <summary>
        /// The command itself decides whether it is sent as bytes or as text. The result of Execute
        /// is ignored.
        /// </summary>
        private void SendCommand(InsHub_Command cmd)
        {
            if (cmd == null) return;
            if (cmd.IsBinary())
            {
                Execute(cmd.CreateBinary());
            }
            else
            {
                Execute(cmd.CreateCommand());
            }
        }
        #endregion
    }
}
