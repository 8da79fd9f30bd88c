using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.InsHubCmd;
using HubConfigMain = Ixmebex.FeedPages.HubConfigMain;

namespace Ixmebex.ViewWrapper
{
    /// <summary>
    /// The window of one viewer port: a "_MonNN" hub server port, as the dashboard's Graph button
    /// asks the hub for. It hosts UcViewWrap, has the hub open the port and connects the view to
    /// it, as the comms monitor does with its snoop port. Closed by the user, it gives the port
    /// back to the hub; on exit the port stays, so its view (and graph) come back at the next start.
    /// </summary>
    public partial class VwMain : Form
    {
        private static readonly List<VwMain> s_views = new List<VwMain>();

        private readonly IManagementPort m_manager = ManagementPort.GetPort();
        private readonly HubConfigMain m_config = HubConfigMain.GetConfig();
        private readonly UcViewWrap m_view;
        private readonly ushort m_nUid;

        /// <summary>
        /// Opens a view for each viewer port in the hub's configuration that has none yet. Called
        /// on the UI thread when the hub configuration changes.
        /// </summary>
        public static void ShowViews()
        {
            foreach (var pc in HubConfigMain.GetConfig().m_portList.ToArray())
            {
                bool bShown;
                lock (s_views)
                    bShown = s_views.Any(v => v.m_nUid == pc.Uid);
                if (pc.Name.StartsWith("_Mon") && !bShown)
                {
                    new VwMain(pc).Show();
                }
            }
        }

        public VwMain(IPortConfig pc)
        {
            m_nUid = pc.Uid;
            m_view = new UcViewWrap { Dock = DockStyle.Fill, m_serverPort = pc.Name };
            Controls.Add(m_view);
            ClientSize = new Size(566, 466);
            Text = pc.Name + ": " + m_view.GetTitle();
            m_view.AddUpdatedHandler(() => Text = pc.Name + ": " + m_view.GetTitle());
            Load += VwMain_Load;
            FormClosing += VwMain_FormClosing;
            lock (s_views)
                s_views.Add(this);
        }

        private void VwMain_Load(object sender, System.EventArgs e)
        {
            // A new port listens only once the hub is asked to connect it.
            m_manager.ConnectPort(m_nUid, ConnectResp);
        }

        private void ConnectResp(InsHub_Command pSender, object oResp)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InsHub_Command.ReplyHandler(ConnectResp), pSender, oResp);
                return;
            }
            pSender.UnsubscribeToReply(ConnectResp);
            if (IsDisposed)
            {
                return;
            }

            // The view connects to the hub monitor's address at the port's socket.
            NetServer server = m_config.FindPortFromId(m_nUid) as NetServer;
            NetServer hubMonitor = m_config.FindPortFromName("_HubMonitor") as NetServer;
            if (server == null || hubMonitor == null)
            {
                LogMsg($"View port {m_nUid} or _HubMonitor not found");
                return;
            }
            m_view.Connect(new MonitorPortCfg(hubMonitor.IpAddress.ToString(), server.GetSocketId()), m_nUid);
        }

        private void VwMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // The view stays listed until the hub has removed the port, so a configuration
                // that still holds the port does not open it again.
                m_manager.DeletePort(m_nUid, DeleteResp);
            }
            else
            {
                lock (s_views)
                    s_views.Remove(this);
            }
        }

        private void DeleteResp(InsHub_Command pSender, object oResp)
        {
            pSender.UnsubscribeToReply(DeleteResp);
            lock (s_views)
                s_views.Remove(this);
        }
    }
}
