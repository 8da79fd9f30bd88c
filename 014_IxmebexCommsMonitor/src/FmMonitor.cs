/*
 * Lets the user watch traffic on a hub port by having a snoop server port created for it, waiting
 * for the hub's configuration reply, and then connecting the embedded monitor control to that
 * server. The constructor runs Init and Initialise, which build a SnoopPort and send a command
 * whose reply arrives in CommandResp; NewServerResp then builds the connection settings and
 * ServerPrepared connects. Closing undoes this: it stops a Lodestar snoop, detaches the handlers,
 * deletes the server port and saves the config. A static list shared by all windows lets
 * CloseAllMonitorWindows close each open monitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.A5Wrapper;
using Ixmebex.FeedPages;
using Ixmebex.HubHelper;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.InsHubCmd;
using Ixmebex.PageInterfaces;
using Ixmebex.SystemPage;
using Ixmebex.LsCommsPage;
using HubConfigMain = Ixmebex.FeedPages.HubConfigMain;

namespace Ixmebex.CommsMonitor
{
    public partial class FmMonitor : Form
    {
        protected static ushort   m_id = 1;
        /// <summary>
        /// Set only by NewServerResp once both needed ports are found; while null, no connection is
        /// made and closing deletes no server port.
        /// </summary>
        protected MonitorPortCfg  m_portConfig;
        private ushort            m_nUid;

        private readonly HubConfigMain    m_hcMain   = HubConfigMain.GetConfig();
        private readonly IManagementPort  m_manager  = ManagementPort.GetPort();
        private readonly ILodestar        m_lsPort   = LodestarPort.GetPort();

        /// <summary>
        /// Shared by every monitor window: each is added when constructed outside design mode and
        /// removed in its FormClosing handler.
        /// </summary>
        private static readonly LockingList<FmMonitor> s_monitorList = new LockingList<FmMonitor>();

        private readonly IPortConfig m_portToSnoop = null;
        public ushort LsPortNoToSnoop { get; }
        public bool IsLsPort  { get; }
        /// <summary>
        /// bRet is true only when pc is non-null; with a null pc a warning box is shown and no
        /// controls are created, so callers should discard the form when bRet is false.
        /// </summary>
        public FmMonitor(IPortConfig pc, string name, out bool bRet, bool bLsPort = false, ushort lsPortNoToSnoop = 0, bool bShowInASCII = true)
        {
            bRet = false;
            m_portToSnoop = pc;
            if (pc != null)
            {
                InitializeComponent();
                if (!DesignMode)
                {
                    IsLsPort = bLsPort;
                    LsPortNoToSnoop = lsPortNoToSnoop;
                    Init();
                    SubscribeToStatusUpdate(UpdateStatus);

                    // For a Lodestar port the snoop is turned on with "port snoop <port> <this
                    // port>"; the closing handler sends the same command with "off".
                    if (IsLsPort)
                    {
                        SystemCfg sysCfg = SystemCfg.GetCfg();
                        m_lsPort.SendCmd(String.Format("port snoop {0} {1}", LsPortNoToSnoop, sysCfg.m_sThisPort), false);
                        ucMonitor1.StartIndex  = 2;
                        ucMonitor1.LsPortNo    = lsPortNoToSnoop;
                    }
                    ucMonitor1.IsLSPort = IsLsPort;

                    ucMonitor1.MonitorName = pc.Name;
                    ucMonitor1.ShowDataInASCII = bShowInASCII;

                    // The wait cursor stays on until ServerPrepared runs after the first
                    // configuration reply.
                    Application.UseWaitCursor = true;

                    s_monitorList.Add(this);
                }

                bRet = true;
            }
            else
            {
                MessageBox.Show("Monitor Port name is null or empty.", "Port name not found...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private event Action<string> StatusUpdateEvent;
        public void SubscribeToStatusUpdate(Action<string> ev) { this.StatusUpdateEvent += ev; }
        /// <summary>
        /// Both the event and the handler must be non-null before anything is removed.
        /// </summary>
        public void UnsubscribeToStatusUpdate(Action<string> ev) { if (this.StatusUpdateEvent != null && ev != null) this.StatusUpdateEvent -= ev; }
        public void FireStatusUpdate(string sMsg) { this.StatusUpdateEvent?.Invoke(sMsg); }
        /// <summary>
        /// Status messages can arrive from non-UI threads, so this re-enters itself on the UI
        /// thread with a blocking Invoke before touching the label.
        /// </summary>
        private void UpdateStatus(string sMsg)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string>(UpdateStatus), new Object[] { sMsg });
                return;
            }

            tssStatus.Text = sMsg;
        }

        private void Init()
        {
            if (this.DesignMode)
                return;

            ucMonitor1.SubscribeToSelectedLine(SelectedLine);

            Initialise();
        }

        private void Initialise()
        {
            if (this.DesignMode)
                return;

            Text = m_portToSnoop.Name + " Comms...";

            // The snoop port's server name is stored on the monitor control, because NewServerResp
            // and the closing handler both look the server port up by that name.
            SnoopPort snoopPort = new SnoopPort(m_portToSnoop.Name, IsLsPort, LsPortNoToSnoop, m_hcMain, m_manager);

            ucMonitor1.m_serverPort = snoopPort.ServerName;
            // When creating the port and pipes fails, the full config is requested instead; either
            // way the reply is handled by CommandResp.
            if (snoopPort.CreatePortandPipes(CommandResp) == false)
                m_manager.GetConfig(CommandResp);
        }

        private void SelectedLine(TelegramWrapper tw)
        {
            if (this.InvokeRequired)
            {
                base.Invoke(new UcMonitor.SelectedLineEvent(SelectedLine), new Object[] { tw });
                return;
            }

            try
            {
                // Shows the selected telegram's data as hex lines; a failure is logged rather than
                // thrown.
                tbline.Lines = tw.WriteHex(tw.m_data);
            }
            catch (Exception e)
            {
                GenericPage.s_Report.LogMsg(e.ToString());
            }
        }

        protected void ConnectionHandler(ConnectionStatus conn)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action<ConnectionStatus>(ConnectionHandler), new Object[] { conn });
                return;
            }

            GenericPage.s_Report.LogMsg(string.Format(" Port {0}: {1}", ucMonitor1.m_serverPort, conn));
            tssStatus.Text = conn.ToString();
        }
        private void CommandResp(InsHub_Command pSender, object oResp)
        {
            if (this.InvokeRequired)
            {
                // Unlike the other handlers, this one queues itself with BeginInvoke, so the
                // replying thread does not wait for the UI.
                BeginInvoke(new InsHub_Command.ReplyHandler(CommandResp), new object[] { pSender, oResp });
                return;
            }

            // Each subscription handles one reply; any later request must subscribe again, as
            // GetConfig(CommandResp) does.
            pSender.UnsubscribeToReply(CommandResp);
            switch (pSender.CmdId)
            {
                case InsHub_Command.CommandMnemonics.GetConfig:
                    NewServerResp();
                    ServerPrepared();
                    break;
                case InsHub_Command.CommandMnemonics.NewNetServerConfig:
                // The port-and-pipes command (Xml_Command) is answered with the whole config.
                case InsHub_Command.CommandMnemonics.XmlCommand:
                    NewServerResp();
                    ServerPrepared();
                    break;
                default:
                    break;
            }

            // The config is saved after every reply, including ones that match no case.
            m_manager.SaveConfig();
        }

        private void NewServerResp()
        {
            // Both the snoop server port and the "_HubMonitor" port must exist in the config. If
            // either is missing, the config is requested again and the next reply comes back here,
            // repeating until both are found.
            NetServer netServerCfg = m_hcMain.FindPortFromName(ucMonitor1.m_serverPort) as NetServer;
            NetServer netHubMonCfg = m_hcMain.FindPortFromName("_HubMonitor") as NetServer;

            if (netServerCfg != null && netHubMonCfg != null)
            {
                ServerCfg serverCfg = new ServerCfg(netServerCfg.Uid);
                GenericPage.s_Report.LogMsg(String.Format("Server port {0} received", netServerCfg.Uid)); 

                m_nUid = netServerCfg.Uid;
                serverCfg.IpAddress = netHubMonCfg.IpAddress;

                GenericPage.s_Report.LogMsg(String.Format("Sending ConfigPort for {0}", m_nUid));
                // Connection settings pair the hub monitor's IP address with the server port's
                // socket id.
                m_portConfig = new MonitorPortCfg(netHubMonCfg.IpAddress.ToString(), netServerCfg.GetSocketId());
            }
            else
            {
                m_manager.GetConfig(CommandResp);
            }
        }

        private void ServerPrepared()
        {
            // After a re-request from NewServerResp the config is still null, so nothing connects
            // yet, although the wait cursor is cleared.
            if (m_portConfig != null)
            {
                ucMonitor1.Connect(m_portConfig, ConnectionHandler);
            }

            Application.UseWaitCursor = false;
        }

        public static void CloseAllMonitorWindows()
        {
            // Close raises FormClosing, which removes the form from the list, so a copy is
            // iterated rather than the live list.
            FmMonitor[] monitorPtrs = s_monitorList.ToArray();
            foreach (FmMonitor fm in monitorPtrs)
            {
                fm.Close();
            }
        }

        private void fmMonitor_FormClosing(object sender, FormClosingEventArgs e)
        {
            UnsubscribeToStatusUpdate(UpdateStatus);

            if (IsLsPort)
            {
                SystemCfg sysCfg = SystemCfg.GetCfg();
                m_lsPort.SendCmd(String.Format("port snoop {0} {1} off", LsPortNoToSnoop, sysCfg.m_sThisPort), false);
            }

            ucMonitor1.UnsubscribeFromSelectedLine(SelectedLine);
            ucMonitor1.UnsubscribeToConnection(ConnectionHandler);
            ucMonitor1.Dispose();

            // The server port is deleted only when a connection was set up, meaning it was found
            // in the config.
            if (m_portConfig != null)
            {
                IPortConfig portCfg = m_hcMain.FindPortFromName(ucMonitor1.m_serverPort);
                if (portCfg != null)
                    m_manager.DeletePort(portCfg.Uid, null);
                m_manager.SaveConfig();
            }

            s_monitorList.Remove(this);
        }
    }
}
