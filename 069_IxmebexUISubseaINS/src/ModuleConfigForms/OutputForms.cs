using System;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.ALogPage;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.InsHubCmd;
using Ixmebex.LsCommsPage;
using Ixmebex.PageInterfaces;
using Ixmebex.TimePage;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>
    /// Hosts one configuration page (IWrappedPage) with Apply, Reset (ask the unit again) and
    /// Cancel (show the unit's values again) buttons.
    /// </summary>
    public class WrappedPageForm : Form
    {
        private IWrappedPage Page { get; }

        protected WrappedPageForm(string title, UserControl page)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            Page = (IWrappedPage)page;
            // The page keeps its own (scaled) size and the button row sits below it: an AutoSize
            // form under Mono lays out no docked children.
            var table = new TableLayoutPanel { AutoSize = true, ColumnCount = 1 };
            var buttons = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right, FlowDirection = FlowDirection.RightToLeft };
            var btnClose = new Button { Text = "Close", Name = "btnClose" };
            btnClose.Click += (s, e) => Close();
            var btnCancel = new Button { Text = "Cancel", Name = "btnCancel" };
            btnCancel.Click += (s, e) => Page.CancelChanges();
            var btnApply = new Button { Text = "Apply", Name = "btnApply" };
            btnApply.Click += (s, e) => Page.Apply();
            var btnReset = new Button { Text = "Reset", Name = "btnReset" };
            btnReset.Click += (s, e) => Page.Reset();
            buttons.Controls.AddRange(new Control[] { btnClose, btnCancel, btnApply, btnReset });
            table.Controls.Add(page, 0, 0);
            table.Controls.Add(buttons, 0, 1);
            Controls.Add(table);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing && !Modal)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }

    /// <summary>Time synchronisation: the time page (063 UcTime) sets the time source, ZDA and PPS ports and the clock.</summary>
    public class TimeSynch : WrappedPageForm
    {
        private static TimeSynch s_form;
        public static TimeSynch GetStaticForm() => s_form == null || s_form.IsDisposed ? (s_form = new TimeSynch()) : s_form;

        private TimeSynch() : base("Time Synchronisation", new UcTime()) { }
    }

    /// <summary>The unit's analogue outputs (008 UcAlogPage).</summary>
    public class AnalogueOutputs : WrappedPageForm
    {
        public AnalogueOutputs() : base("Analogue Outputs", new UcAlogPage()) { }
    }

    /// <summary>
    /// The unit's serial ports ("op n ser baud data parity stop [protocol]", one row per port of
    /// CommCfg) and its trigger inputs ("trig n active 0|1"), plus the analogue outputs page.
    /// </summary>
    public class LS_Output : ParamForm
    {
        private static LS_Output s_form;
        public static LS_Output GetStaticForm() => s_form == null || s_form.IsDisposed ? (s_form = new LS_Output()) : s_form;

        private LS_Output() : base("SPRINT Ports")
        {
            CommCfg.CheckInitialisation();
            foreach (var comm in CommCfg.m_commList)
            {
                var c = comm;
                AddRow("Port " + c.m_nId + " " + CommCfg.m_lsPortList[c.m_nId], "op " + c.m_nId + " ser",
                    () => $"{c.m_serialSettings.BaudRate} {c.m_serialSettings.DataBits} {c.m_serialSettings.Parity} {c.m_serialSettings.StopBits} {c.Protocol}".Trim());
            }
            foreach (var trig in CommCfg.m_trigList)
            {
                var t = trig;
                AddRow("Trigger " + t.m_nId, "trig " + t.m_nId + " active", () => t.m_active.ToString());
            }
            m_queries.AddRange(new[] { "op", "trig" });

            var btnAlog = new Button { Text = "Analogue...", Name = "btnAnalogue", AutoSize = true };
            btnAlog.Click += (s, e) =>
            {
                using (var form = new AnalogueOutputs())
                    form.ShowDialog(this);
            };
            m_buttons.Controls.Add(btnAlog);
        }
    }

    /// <summary>
    /// The PC (hub) ports: each port the hub has, with its summary, enable state and logging.
    /// Enable/Disable connects or disconnects the selected port through the management port.
    /// </summary>
    public class Output : Form
    {
        private static Output s_form;
        public static Output GetStaticForm() => s_form == null || s_form.IsDisposed ? (s_form = new Output()) : s_form;

        private readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Name = "lvPorts" };

        private Output()
        {
            Text = "PC Ports";
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(600, 360);
            m_list.Columns.Add("Name", 140);
            m_list.Columns.Add("Settings", 260);
            m_list.Columns.Add("Enabled", 70);
            m_list.Columns.Add("Status", 100);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var btnClose = new Button { Text = "Close" };
            btnClose.Click += (s, e) => Close();
            var btnToggle = new Button { Text = "Enable/Disable", AutoSize = true, Name = "btnToggle" };
            btnToggle.Click += (s, e) => ToggleSelected();
            buttons.Controls.AddRange(new Control[] { btnClose, btnToggle });
            Controls.Add(m_list);
            Controls.Add(buttons);
            HubConfigMain.GetConfig().SubscribeToPortList(OnPortList);
            VisibleChanged += (s, e) => { if (Visible) RefreshList(); };
        }

        public void RefreshList()
        {
            var cfg = HubConfigMain.GetConfig();
            m_list.Items.Clear();
            foreach (var port in cfg.m_portList.Cast<IPortConfig>())
            {
                var status = cfg.m_report?.FindPort(port.Uid);
                var item = new ListViewItem(new[] { port.Name, port.GetSummary(), port.Enabled ? "Yes" : "No", status?.GetConnection().ToString() ?? "" }) { Tag = port };
                m_list.Items.Add(item);
            }
        }

        private void ToggleSelected()
        {
            if (m_list.SelectedItems.Count == 0 || !(m_list.SelectedItems[0].Tag is IPortConfig port))
                return;
            var manager = ManagementPort.GetPort();
            if (port.Enabled)
                manager.DisconnectPort(port.Uid, null);
            else
                manager.ConnectPort(port.Uid, null);
            manager.GetConfig(null);
        }

        private void OnPortList()
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            BeginInvoke(new Action(RefreshList));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }

    /// <summary>The remote points: the lever arms the unit reports as "SYS LA n x y z" that are offered as reference points.</summary>
    public class RemotePoints : ParamForm
    {
        public RemotePoints() : base("Remote Points")
        {
            LeverArmsPage.Parser.GetCfg();
            foreach (var name in LeverArmCfg.GetPublicRemotePoints())
            {
                var la = LeverArmCfg.FindLeverArmFromString(name.ToString());
                AddRow(la.ToString(), "sys la " + la.Id, () => Format(la.LeverArm));
            }
            m_queries.Add("sys la");
        }
    }

    /// <summary>
    /// Logging: the hub's logging of each port (on/off, period in minutes, folder), set on the
    /// hub and saved with the configuration, and the unit's SD card message lists.
    /// </summary>
    public class Logging : Form
    {
        private readonly DataGridView m_grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, Name = "dgvLogging" };

        public Logging()
        {
            Text = "Logging";
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(640, 360);
            m_grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Port", ReadOnly = true });
            m_grid.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Logging" });
            m_grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Period (min)" });
            m_grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Folder" });
            var sd = UISubseaINS.OpSysSdParser.GetConfiguration();
            var lblSd = new Label { Dock = DockStyle.Top, AutoSize = true, Name = "lblSd", Text = $"SD card log: {sd.SdLogs}   SD card output: {sd.SdOps}" };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var btnClose = new Button { Text = "Close" };
            btnClose.Click += (s, e) => Close();
            var btnApply = new Button { Text = "Apply", Name = "btnApply" };
            btnApply.Click += (s, e) => Apply();
            buttons.Controls.AddRange(new Control[] { btnClose, btnApply });
            Controls.Add(m_grid);
            Controls.Add(lblSd);
            Controls.Add(buttons);
            foreach (var port in HubConfigMain.GetConfig().m_portList.OfType<ILogging>())
            {
                int n = m_grid.Rows.Add(((IPortConfig)port).Name, port.Logging, port.LogPeriod.ToString(), port.LogPath);
                m_grid.Rows[n].Tag = port;
            }
        }

        /// <summary>
        /// Sends each changed port's logging to the hub (CFPL: logging on is the raw logger flag,
        /// off no flags; the period in minutes), asks the hub for its configuration again and
        /// saves the configuration.
        /// </summary>
        private void Apply()
        {
            var manager = ManagementPort.GetPort();
            foreach (DataGridViewRow row in m_grid.Rows)
            {
                if (!(row.Tag is ILogging log))
                    continue;
                bool on = Convert.ToBoolean(row.Cells[1].Value);
                ushort.TryParse(Convert.ToString(row.Cells[2].Value), out var period);
                if (on == log.Logging && (period == 0 || period == log.LogPeriod))
                    continue;
                manager?.CfgPortLogging(new PortLoggingCfg
                {
                    m_nId = ((IPortConfig)log).Uid,
                    m_sFlags = on ? ((int)LogFlags.LOG_RAW_LOGGER).ToString() : "0",
                    m_sPeriod = period == 0 ? "" : period.ToString()
                }, null);
            }
            manager?.GetConfig(null);
            HubConfigMain.GetConfig().FireSaveConfig();
        }
    }
}
