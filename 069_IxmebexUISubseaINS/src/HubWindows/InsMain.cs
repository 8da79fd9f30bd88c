using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.CommsMonitor;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Ixmebex.LsCommsPage;
using HubConfigMain = Ixmebex.FeedPages.HubConfigMain;

namespace Ixmebex.InsConsole
{
    /// <summary>
    /// The hub window: the feeds page (UcFeeds) draws the hub's ports and pipes, the port editor
    /// (UcPortConfig) or the pipe editor (UcPipeConfig) sits beside it, Apply hands the edit to
    /// the hub, and the File menu loads and saves hub configurations. Monitor opens a comms monitor
    /// on the selected port. Closing by the user hides the window, so the same instance is shown
    /// again from the menu.
    /// </summary>
    public class InsMain : Form
    {
        private readonly IManagementPort m_manager;
        private readonly HubConfigMain m_config = HubConfigMain.GetConfig();

        private MenuStrip m_menu;
        private ToolStripMenuItem m_mnuFile;
        private ToolStripMenuItem m_mnuLoad;
        private ToolStripMenuItem m_mnuSave;
        private ToolStripMenuItem m_mnuSaveAs;
        private ToolStripMenuItem m_mnuClose;
        private ToolStripMenuItem m_mnuPort;
        private ToolStripMenuItem m_mnuNewSprint;
        private ToolStripMenuItem m_mnuMonitor;
        private ToolStripMenuItem m_mnuShowHubPorts;
        private SplitContainer m_split;
        private UcFeeds m_ucFeeds;
        private UcPipeConfig m_ucPipeConfig;
        private UcPortConfig m_ucPortConfig;
        private Panel m_pnlButtons;
        private Button m_btnApply;
        private Timer m_tmReload;
        private int m_nReloadTicks;
        private bool m_bLinkDropped;
        private volatile bool m_bReloaded;

        public InsMain(IManagementPort manager)
        {
            m_manager = manager;
            InitializeComponent();

            // One selection at a time, so Apply goes to the port or to the pipe shown.
            m_config.SubscribeToSelectedPortChanged(SelectedPortChanged);
            m_config.SubscribeToSelectedPipeChanged(SelectedPipeChanged);
            Disposed += InsMain_Disposed;
        }

        /// <summary>
        /// The manager handed in, else the program's management port (InsAppBar creates this
        /// window before the port exists).
        /// </summary>
        private IManagementPort Manager
        {
            get { return m_manager ?? ManagementPort.GetPort(); }
        }

        private void SelectedPortChanged()
        {
            if (m_config.SelectedPort > 0)
                m_config.SelectedPipe = 0;
            // The port editor stands in the pipe editor's place while a port is selected.
            m_ucPortConfig.Visible = m_config.SelectedPort > 0;
            m_ucPipeConfig.Visible = !m_ucPortConfig.Visible;
        }

        private void SelectedPipeChanged()
        {
            if (m_config.SelectedPipe > 0)
                m_config.SelectedPort = 0;
        }

        private void InsMain_Disposed(object sender, EventArgs e)
        {
            m_config.UnsubscribeToSelectedPortChanged(SelectedPortChanged);
            m_config.UnsubscribeToSelectedPipeChanged(SelectedPipeChanged);
            m_tmReload.Dispose();
            FmMonitor.CloseAllMonitorWindows();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        private void InsMain_Load(object sender, EventArgs e)
        {
            m_split.Panel2Collapsed = !((IWrappedPage)m_ucFeeds).ShowSidePage();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            ((IWrappedPage)m_ucFeeds).Apply();
        }

        /// <summary>
        /// Lists the hub's configuration files (as last reported by the hub) and asks it to load
        /// the chosen one; the page is then refreshed from the hub.
        /// </summary>
        private void mnuLoad_Click(object sender, EventArgs e)
        {
            using (var dlg = new FmLoadCfg { m_saFiles = m_config.m_saFiles, m_selectedFile = m_config.m_sCfgFile })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(dlg.m_selectedFile))
                    return;
                Manager.LoadConfig(dlg.m_selectedFile);
                Manager.GetConfig(null);
                Manager.GetFileList(null);
                // Loading restarts every hub port, the management link's included: once the link
                // is back the page asks for the loaded configuration.
                m_nReloadTicks = 0;
                m_bLinkDropped = false;
                m_bReloaded = false;
                m_tmReload.Start();
            }
        }

        private void tmReload_Tick(object sender, EventArgs e)
        {
            IManagementPort manager = Manager;
            if (manager == null || m_bReloaded || ++m_nReloadTicks > 30)
            {
                m_tmReload.Stop();
                return;
            }

            ConnectionStatus status = manager.GetStatus();
            if (status == ConnectionStatus.Connected)
            {
                if (!m_bLinkDropped)
                    return;
                // Asked once for each return of the link, until the hub answers.
                m_bLinkDropped = false;
                manager.GetConfig((cmd, reply) => m_bReloaded = true);
                manager.GetFileList(null);
            }
            else
            {
                m_bLinkDropped = true;
                if (status != ConnectionStatus.Open)
                    manager.Connect();
            }
        }

        private void mnuSave_Click(object sender, EventArgs e)
        {
            Manager.SaveConfig();
        }

        private void mnuSaveAs_Click(object sender, EventArgs e)
        {
            using (var dlg = new FmSaveCfgAs { m_saFiles = m_config.m_saFiles, m_selectedFile = m_config.m_sCfgFile })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(dlg.m_selectedFile))
                    return;
                Manager.SaveConfigAs(dlg.m_selectedFile);
                Manager.GetConfig(null);
                Manager.GetFileList(null);
            }
        }

        private void mnuClose_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void mnuNewSprint_Click(object sender, EventArgs e)
        {
            using (var dlg = new FmNewLodestar())
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    Manager.NewPort(dlg.m_params, null);
            }
        }

        /// <summary>
        /// Opens a comms monitor on the selected port: it creates its snoop port and pipes in the
        /// hub and removes them when it closes.
        /// </summary>
        private void mnuMonitor_Click(object sender, EventArgs e)
        {
            OpenMonitor(m_config.FindPortFromId(m_config.SelectedPort));
        }

        public FmMonitor OpenMonitor(IPortConfig pc)
        {
            if (pc == null)
                return null;
            var fm = new FmMonitor(pc, pc.Name, out bool bOk);
            if (!bOk)
                return null;
            fm.Show();
            return fm;
        }

        private void mnuShowHubPorts_Click(object sender, EventArgs e)
        {
            m_config.m_bShowHubPorts = m_mnuShowHubPorts.Checked;
            m_ucFeeds.UpdateDisplay();
        }

        private void InitializeComponent()
        {
            m_menu = new MenuStrip();
            m_mnuFile = new ToolStripMenuItem("&File");
            m_mnuLoad = new ToolStripMenuItem("&Load Configuration...", null, mnuLoad_Click);
            m_mnuSave = new ToolStripMenuItem("&Save Configuration", null, mnuSave_Click);
            m_mnuSaveAs = new ToolStripMenuItem("Save Configuration &As...", null, mnuSaveAs_Click);
            m_mnuClose = new ToolStripMenuItem("&Close", null, mnuClose_Click);
            m_mnuPort = new ToolStripMenuItem("&Port");
            m_mnuNewSprint = new ToolStripMenuItem("New &SPRINT Port...", null, mnuNewSprint_Click);
            m_mnuMonitor = new ToolStripMenuItem("&Monitor Selected Port", null, mnuMonitor_Click);
            m_mnuShowHubPorts = new ToolStripMenuItem("Show &Hub Ports", null, mnuShowHubPorts_Click) { CheckOnClick = true };
            m_split = new SplitContainer();
            m_ucFeeds = new UcFeeds();
            m_ucPipeConfig = new UcPipeConfig();
            m_ucPortConfig = new UcPortConfig { Name = "m_ucPortConfig", Dock = DockStyle.Fill, Visible = false };
            m_pnlButtons = new Panel();
            m_btnApply = new Button();
            m_tmReload = new Timer { Interval = 1000 };
            m_tmReload.Tick += tmReload_Tick;
            m_split.Panel1.SuspendLayout();
            m_split.Panel2.SuspendLayout();
            m_split.SuspendLayout();
            SuspendLayout();

            m_mnuLoad.Name = "m_mnuLoad";
            m_mnuSave.Name = "m_mnuSave";
            m_mnuSaveAs.Name = "m_mnuSaveAs";
            m_mnuNewSprint.Name = "m_mnuNewSprint";
            m_mnuMonitor.Name = "m_mnuMonitor";
            m_mnuShowHubPorts.Name = "m_mnuShowHubPorts";
            m_mnuFile.DropDownItems.AddRange(new ToolStripItem[] { m_mnuLoad, m_mnuSave, m_mnuSaveAs, new ToolStripSeparator(), m_mnuClose });
            m_mnuPort.DropDownItems.AddRange(new ToolStripItem[] { m_mnuNewSprint, m_mnuMonitor, m_mnuShowHubPorts });
            m_menu.Items.AddRange(new ToolStripItem[] { m_mnuFile, m_mnuPort });
            m_menu.Name = "m_menu";

            m_ucFeeds.Dock = DockStyle.Fill;
            m_ucFeeds.Name = "m_ucFeeds";
            m_ucPipeConfig.Dock = DockStyle.Fill;
            m_ucPipeConfig.Name = "m_ucPipeConfig";

            m_btnApply.Name = "m_btnApply";
            m_btnApply.Text = "Apply";
            m_btnApply.Size = new Size(84, 27);
            m_btnApply.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            m_btnApply.Location = new Point(222, 6);
            m_btnApply.Click += btnApply_Click;
            m_pnlButtons.Dock = DockStyle.Bottom;
            m_pnlButtons.Height = 40;
            m_pnlButtons.Controls.Add(m_btnApply);

            m_split.Dock = DockStyle.Fill;
            m_split.Name = "m_split";
            m_split.Panel1.Controls.Add(m_ucFeeds);
            m_split.Panel2.Controls.Add(m_ucPipeConfig);
            m_split.Panel2.Controls.Add(m_ucPortConfig);
            m_split.Panel2.Controls.Add(m_pnlButtons);
            m_split.Size = new Size(780, 460);
            m_split.SplitterDistance = 460;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(780, 484);
            Controls.Add(m_split);
            Controls.Add(m_menu);
            MainMenuStrip = m_menu;
            Name = "InsMain";
            Text = "SPRINT Hub";
            Load += InsMain_Load;
            m_split.Panel1.ResumeLayout(false);
            m_split.Panel2.ResumeLayout(false);
            m_split.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
