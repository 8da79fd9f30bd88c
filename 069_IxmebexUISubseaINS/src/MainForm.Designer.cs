using System.Drawing;
using System.Windows.Forms;
using Ixmebex.TextBoxForTimeSeriesPlot;
using Ixmebex.UIControls;

namespace Ixmebex.UISubseaINS
{
    public partial class MainForm
    {
        private System.ComponentModel.IContainer components;

        // menus
        private MenuStrip m_menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem LoadDefaultConfigurationToolStripMenuItem;
        private ToolStripMenuItem m_tsmi_LoadUserConfiguration;
        private ToolStripMenuItem LoadConfigurationFileFromLibraryToolStripMenuItem;
        private ToolStripMenuItem saveConfigurationToolStripMenuItem;
        private ToolStripMenuItem ExportConfigurationAndLogFilesToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem sprintToolStripMenuItem;
        private ToolStripMenuItem LodestarToolStripMenuItem1;
        private ToolStripMenuItem OutputToolStripMenuItem1;
        private ToolStripMenuItem PCPortsToolStripMenuItem;
        private ToolStripMenuItem LodestarPortsToolStripMenuItem;
        private ToolStripMenuItem TimeSynchToolStripMenuItem;
        private ToolStripMenuItem LoggingToolStripMenuItem;
        private ToolStripMenuItem PowerPassThroughToolStripMenuItem;
        private ToolStripMenuItem ConfigureRemotePointsToolStripMenuItem;
        private ToolStripMenuItem sensorOffsetsToolStripMenuItem;
        private ToolStripMenuItem metrologyToolStripMenuItem;
        private ToolStripMenuItem INSToolStripMenuItem;
        private ToolStripMenuItem INSSettingsToolStripMenuItem;
        private ToolStripMenuItem aidingToolStripMenuItem;
        private ToolStripMenuItem USBLAidingToolStripMenuItem;
        private ToolStripMenuItem ExternalPositionAidingToolStripMenuItem;
        private ToolStripMenuItem PressureDepthAidingToolStripMenuItem;
        private ToolStripMenuItem tsmiGpsAiding;
        private ToolStripMenuItem DVLAidingToolStripMenuItem;
        private ToolStripMenuItem lBLToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem StatisticsToolStripMenuItem;
        private ToolStripMenuItem USBLAidingViewToolStripMenuItem;
        private ToolStripMenuItem ExternalPositionAidingViewToolStripMenuItem;
        private ToolStripMenuItem DepthAidingViewToolStripMenuItem;
        private ToolStripMenuItem GPSAidingViewToolStripMenuItem;
        private ToolStripMenuItem dVLAidingViewToolStripMenuItem;
        private ToolStripMenuItem lBLAidingStatsToolStripMenuItem;
        private ToolStripMenuItem ViewCommsToolStripMenuItem;
        private ToolStripMenuItem OptionsToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem HubUIToolStripMenuItem;
        private ToolStripMenuItem TerminalToolStripMenuItem;
        private ToolStripMenuItem DashboardToolStripMenuItem;
        private Ixmebex.InsConsole.InsAppBar m_fmDashboard;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem AboutToolStripMenuItem;

        // status bar
        private StatusStrip m_statusStrip;
        private ToolStripStatusLabel stslblStatus;
        private ToolStripStatusLabel stsSpacer;
        private ToolStripStatusLabel stsTimeValue;

        // timers
        private Timer timLSClock;
        private Timer timWait;
        private Timer timDVL;

        // status lights
        private FlowLayoutPanel m_ledPanel;
        private Led ledLodestar;
        private Led ledAHRS;
        private Led ledINS;
        private Led ledUSBL;
        private Led ledXPos;
        private Led ledDepth;
        private Led ledDVL;
        private Led ledSV;
        private Led ledTimeSynch;
        private Led ledLogging;
        private Led ledGPS;
        private Led ledLBL;
        private Led ledZUPT;
        private Led ledZMD;
        private GroupBox gbGPSLed;
        private GroupBox gbZUPTLed;
        private GroupBox gbZMDLed;

        // chart, text panel and status grid
        private SplitContainer m_MainUINavChartContainer;
        private Button btnZoomIn;
        private Button btnZoomOut;
        private Button btnClearHistory;
        private Button m_btnINSReset;
        private CheckBox cbAutoScale;
        private TableLayoutPanel m_textPanel;
        private TextBox tbINSLat_East;
        private TextBox tbINSLong_North;
        private TextBoxExtForTimeSeriesPlot tbINSDepth;
        private TextBoxExtForTimeSeriesPlot tbINSAltitude;
        private TextBoxExtForTimeSeriesPlot tbVelFwd;
        private TextBoxExtForTimeSeriesPlot tbVelDown;
        private TextBoxExtForTimeSeriesPlot tbSemiMaj;
        private TextBoxExtForTimeSeriesPlot tbStdDepth;
        private TextBoxExtForTimeSeriesPlot tbStdHeading;
        private Label lblXPOS;
        private TextBox tbExtPosLat_East;
        private TextBox tbExtPosLong_North;
        private TextBoxExtForTimeSeriesPlot tbExtPosDepth;
        private TextBoxExtForTimeSeriesPlot tbExtPosQuality;
        private Label lblExtPosQualityUnit;
        private GroupBox gbINSXPOSDiff;
        private TextBoxExtForTimeSeriesPlot tbENDiff;
        private TextBoxExtForTimeSeriesPlot tbPressureDepth;
        private TextBoxExtForTimeSeriesPlot tbDVLSoundVelocity;
        private TextBoxExtForTimeSeriesPlot tbStdDevTimeSynch;
        private LastUpdateDisplay m_luINSNav;
        private LastUpdateDisplay m_luXPOS;
        private LastUpdateDisplay m_luTimeSynch;
        private LastUpdateDisplay m_luDVL;
        private LastUpdateDisplay m_luPressureDepth;
        private LastUpdateDisplay m_luLBL;
        private ObservationCounter m_obvXPOS;
        private ObservationCounter m_obvPressureDepth;
        private ObservationCounter m_obvDVL;
        private ObservationCounter m_obvLBL;
        private DataGridView dgvStatusMsg;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuspendLayout();

            // menus
            m_menuStrip = new MenuStrip { Name = "m_menuStrip" };
            LoadDefaultConfigurationToolStripMenuItem = Item("Load Default Configuration", LoadDefaultConfiguration_Click);
            m_tsmi_LoadUserConfiguration = Item("Load User Configuration...", LoadUserConfiguration);
            LoadConfigurationFileFromLibraryToolStripMenuItem = Item("Load Configuration From Library...", LoadConfigurationFileFromLibrary_Click);
            saveConfigurationToolStripMenuItem = Item("Save Configuration", OnSaveConfig_Click);
            ExportConfigurationAndLogFilesToolStripMenuItem = Item("Export Configuration and Log Files...", ExportConfigurationAndLogFilesToolStripMenuItem_Click);
            exitToolStripMenuItem = Item("Exit", ExitToolStripMenuItem_Click);
            fileToolStripMenuItem = SubMenu("&File", LoadDefaultConfigurationToolStripMenuItem, m_tsmi_LoadUserConfiguration,
                LoadConfigurationFileFromLibraryToolStripMenuItem, saveConfigurationToolStripMenuItem,
                ExportConfigurationAndLogFilesToolStripMenuItem, exitToolStripMenuItem);

            LodestarToolStripMenuItem1 = Item("SPRINT Settings...", LodestarToolStripMenuItem1_Click);
            PCPortsToolStripMenuItem = Item("PC Ports...", PCPortsToolStripMenuItem_Click);
            LodestarPortsToolStripMenuItem = Item("SPRINT Ports...", LodestarPortsToolStripMenuItem_Click);
            OutputToolStripMenuItem1 = SubMenu("Output", PCPortsToolStripMenuItem, LodestarPortsToolStripMenuItem);
            TimeSynchToolStripMenuItem = Item("Time Synch...", TimeSynchToolStripMenuItem_Click);
            LoggingToolStripMenuItem = Item("Logging...", LoggingToolStripMenuItem_Click);
            PowerPassThroughToolStripMenuItem = Item("Power Pass Through...", PowerPassThroughToolStripMenuItem_Click);
            ConfigureRemotePointsToolStripMenuItem = Item("Remote Points...", ConfigureRemotePointsToolStripMenuItem_Click);
            sensorOffsetsToolStripMenuItem = Item("Sensor Offsets...", sensorOffsetsToolStripMenuItem_Click);
            metrologyToolStripMenuItem = Item("Metrology...", OnMetrologyToolStripMenuItem_Click);
            sprintToolStripMenuItem = SubMenu("&SPRINT", LodestarToolStripMenuItem1, OutputToolStripMenuItem1, TimeSynchToolStripMenuItem,
                LoggingToolStripMenuItem, PowerPassThroughToolStripMenuItem, ConfigureRemotePointsToolStripMenuItem,
                sensorOffsetsToolStripMenuItem, metrologyToolStripMenuItem);

            INSSettingsToolStripMenuItem = Item("INS Settings...", INSSettingsToolStripMenuItem_Click);
            USBLAidingToolStripMenuItem = Item("USBL...", USBLAidingToolStripMenuItem_Click);
            ExternalPositionAidingToolStripMenuItem = Item("External Position...", ExternalPositionAidingToolStripMenuItem_Click);
            PressureDepthAidingToolStripMenuItem = Item("Pressure Depth...", PressureDepthAidingToolStripMenuItem_Click);
            tsmiGpsAiding = Item("GPS...", tsmiGpsAiding_Click);
            DVLAidingToolStripMenuItem = Item("DVL...", DVLAidingToolStripMenuItem_Click);
            lBLToolStripMenuItem = Item("LBL...", OnLBLToolStripMenuItem_Click);
            aidingToolStripMenuItem = SubMenu("Aiding", USBLAidingToolStripMenuItem, ExternalPositionAidingToolStripMenuItem,
                PressureDepthAidingToolStripMenuItem, tsmiGpsAiding, DVLAidingToolStripMenuItem, lBLToolStripMenuItem);
            INSToolStripMenuItem = SubMenu("&INS", INSSettingsToolStripMenuItem, aidingToolStripMenuItem);

            StatisticsToolStripMenuItem = Item("INS Statistics...", OnStatisticsToolStripMenuItem_Click);
            USBLAidingViewToolStripMenuItem = Item("USBL Statistics...", USBLAidingViewToolStripMenuItem_Click);
            ExternalPositionAidingViewToolStripMenuItem = Item("External Position Statistics...", ExternalPositionAidingViewToolStripMenuItem_Click);
            DepthAidingViewToolStripMenuItem = Item("Pressure Depth Statistics...", DepthAidingViewToolStripMenuItem_Click);
            GPSAidingViewToolStripMenuItem = Item("GPS Statistics...", GPSAidingViewToolStripMenuItem_Click);
            dVLAidingViewToolStripMenuItem = Item("DVL Statistics...", DVLAidingViewToolStripMenuItem_Click);
            lBLAidingStatsToolStripMenuItem = Item("LBL Statistics...", OnLBLAidingToolStripMenuItem_Click);
            ViewCommsToolStripMenuItem = Item("Comms Map...", OnViewCommsToolStripMenuItem_Click);
            OptionsToolStripMenuItem = Item("Chart Settings...", OptionsToolStripMenuItem_Click);
            viewToolStripMenuItem = SubMenu("&View", StatisticsToolStripMenuItem, USBLAidingViewToolStripMenuItem,
                ExternalPositionAidingViewToolStripMenuItem, DepthAidingViewToolStripMenuItem, GPSAidingViewToolStripMenuItem,
                dVLAidingViewToolStripMenuItem, lBLAidingStatsToolStripMenuItem, ViewCommsToolStripMenuItem, OptionsToolStripMenuItem);

            HubUIToolStripMenuItem = Item("Hub...", OnHubUI_Click);
            TerminalToolStripMenuItem = Item("Terminal...", TerminalToolStripMenuItem_Click);
            DashboardToolStripMenuItem = Item("Dashboard...", DashboardToolStripMenuItem_Click);
            toolsToolStripMenuItem = SubMenu("&Tools", HubUIToolStripMenuItem, TerminalToolStripMenuItem, DashboardToolStripMenuItem);
            AboutToolStripMenuItem = Item("About...", OnAbout_Click);
            helpToolStripMenuItem = SubMenu("&Help", AboutToolStripMenuItem);
            m_menuStrip.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, sprintToolStripMenuItem, INSToolStripMenuItem,
                viewToolStripMenuItem, toolsToolStripMenuItem, helpToolStripMenuItem });

            // status bar
            stslblStatus = new ToolStripStatusLabel { Name = "stslblStatus", Text = "" };
            stsSpacer = new ToolStripStatusLabel { Name = "stsSpacer", Spring = true, Text = "" };
            stsTimeValue = new ToolStripStatusLabel { Name = "stsTimeValue", Text = "" };
            m_statusStrip = new StatusStrip { Name = "m_statusStrip" };
            m_statusStrip.Items.AddRange(new ToolStripItem[] { stslblStatus, stsSpacer, stsTimeValue });

            // timers
            timLSClock = new Timer(components) { Interval = 250, Enabled = true };
            timLSClock.Tick += OnLSClock_Tick;
            timWait = new Timer(components) { Interval = 5000 };
            timWait.Tick += timWait_Tick;
            timDVL = new Timer(components) { Interval = 5000 };
            timDVL.Tick += OnDVL_Tick;

            // status lights: each in a group box titled with its component
            m_ledPanel = new FlowLayoutPanel { Name = "m_ledPanel", Dock = DockStyle.Top, Height = 64, WrapContents = false, AutoScroll = true };
            ledLodestar = NewLed("ledLodestar", "SPRINT");
            ledAHRS = NewLed("ledAHRS", "AHRS");
            ledINS = NewLed("ledINS", "INS");
            ledUSBL = NewLed("ledUSBL", "USBL");
            ledXPos = NewLed("ledXPos", "Ext Pos");
            ledDepth = NewLed("ledDepth", "Depth");
            ledDVL = NewLed("ledDVL", "DVL");
            ledSV = NewLed("ledSV", "SV");
            ledTimeSynch = NewLed("ledTimeSynch", "Time");
            ledLogging = NewLed("ledLogging", "Logging");
            gbGPSLed = (GroupBox)(ledGPS = NewLed("ledGPS", "GPS")).Parent;
            ledLBL = NewLed("ledLBL", "LBL");
            gbZUPTLed = (GroupBox)(ledZUPT = NewLed("ledZUPT", "ZUPT")).Parent;
            gbZMDLed = (GroupBox)(ledZMD = NewLed("ledZMD", "ZMD")).Parent;
            gbGPSLed.Name = "gbGPSLed";
            gbZUPTLed.Name = "gbZUPTLed";
            gbZMDLed.Name = "gbZMDLed";

            // nav chart (Chart_Create puts the chart in Panel1) with its buttons
            m_MainUINavChartContainer = new SplitContainer { Name = "m_MainUINavChartContainer", Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel2 };
            var chartButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
            btnZoomIn = NewButton("btnZoomIn", "Zoom In", btnZoomIn_Click);
            btnZoomOut = NewButton("btnZoomOut", "Zoom Out", btnZoomOut_Click);
            btnClearHistory = NewButton("btnClearHistory", "Clear", btnClearHistory_Click);
            m_btnINSReset = NewButton("m_btnINSReset", "INS Reset", m_btnINSReset_Click);
            cbAutoScale = new CheckBox { Name = "cbAutoScale", Text = "Auto Scale", AutoSize = true };
            cbAutoScale.MouseEnter += Button_MouseEnter;
            chartButtons.Controls.AddRange(new Control[] { btnZoomIn, btnZoomOut, btnClearHistory, m_btnINSReset, cbAutoScale });
            m_MainUINavChartContainer.Panel1.Controls.Add(chartButtons);

            // text panel
            m_textPanel = new TableLayoutPanel { Name = "m_textPanel", Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            Section("INS");
            tbINSLat_East = Row("Lat / East", new TextBox { Name = "tbINSLat_East", ReadOnly = true });
            tbINSLong_North = Row("Long / North", new TextBox { Name = "tbINSLong_North", ReadOnly = true });
            tbINSDepth = Row("Depth (m)", Plot("tbINSDepth", "INS Depth"));
            tbINSAltitude = Row("Altitude (m)", Plot("tbINSAltitude", "INS Altitude"));
            tbVelFwd = Row("Vel Fwd (m/s)", Plot("tbVelFwd", "INS Velocity Forward"));
            tbVelDown = Row("Vel Down (m/s)", Plot("tbVelDown", "INS Velocity Down"));
            tbSemiMaj = Row("Horiz Quality (m)", Plot("tbSemiMaj", "INS Horizontal Quality"));
            tbStdDepth = Row("Depth Quality (m)", Plot("tbStdDepth", "INS Depth Quality"));
            tbStdHeading = Row("Heading Quality (deg)", Plot("tbStdHeading", "INS Heading Quality"));
            m_luINSNav = Row("", new LastUpdateDisplay { Name = "m_luINSNav" });
            lblXPOS = new Label { Name = "lblXPOS", Text = "External Position (CRP)", AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            m_textPanel.Controls.Add(lblXPOS);
            m_textPanel.SetColumnSpan(lblXPOS, 2);
            tbExtPosLat_East = Row("Lat / East", new TextBox { Name = "tbExtPosLat_East", ReadOnly = true });
            tbExtPosLong_North = Row("Long / North", new TextBox { Name = "tbExtPosLong_North", ReadOnly = true });
            tbExtPosDepth = Row("Depth (m)", Plot("tbExtPosDepth", "External Position Depth"));
            lblExtPosQualityUnit = new Label { Name = "lblExtPosQualityUnit", Text = "Quality (m)", AutoSize = true };
            m_textPanel.Controls.Add(lblExtPosQualityUnit);
            tbExtPosQuality = Plot("tbExtPosQuality", "External Position Quality");
            m_textPanel.Controls.Add(tbExtPosQuality);
            m_luXPOS = Row("", new LastUpdateDisplay { Name = "m_luXPOS" });
            m_obvXPOS = Row("", new ObservationCounter { Name = "m_obvXPOS" });
            gbINSXPOSDiff = new GroupBox { Name = "gbINSXPOSDiff", Text = "INS to Ext Pos Difference", Height = 44, Dock = DockStyle.Fill };
            tbENDiff = Plot("tbENDiff", "INS to External Position Difference");
            tbENDiff.Dock = DockStyle.Fill;
            gbINSXPOSDiff.Controls.Add(tbENDiff);
            m_textPanel.Controls.Add(gbINSXPOSDiff);
            m_textPanel.SetColumnSpan(gbINSXPOSDiff, 2);
            Section("Pressure Depth");
            tbPressureDepth = Row("Depth (m)", Plot("tbPressureDepth", "Pressure Depth"));
            m_luPressureDepth = Row("", new LastUpdateDisplay { Name = "m_luPressureDepth" });
            m_obvPressureDepth = Row("", new ObservationCounter { Name = "m_obvPressureDepth" });
            Section("DVL");
            tbDVLSoundVelocity = Row("Sound Velocity (m/s)", Plot("tbDVLSoundVelocity", "DVL Sound Velocity"));
            m_luDVL = Row("", new LastUpdateDisplay { Name = "m_luDVL" });
            m_obvDVL = Row("", new ObservationCounter { Name = "m_obvDVL" });
            Section("LBL");
            m_luLBL = Row("", new LastUpdateDisplay { Name = "m_luLBL" });
            m_obvLBL = Row("", new ObservationCounter { Name = "m_obvLBL" });
            Section("Time Synch");
            tbStdDevTimeSynch = Row("Std Dev (s)", Plot("tbStdDevTimeSynch", "Time Synch Std Dev"));
            m_luTimeSynch = Row("", new LastUpdateDisplay { Name = "m_luTimeSynch" });
            m_MainUINavChartContainer.Panel2.Controls.Add(m_textPanel);

            // status grid: time, component, level, description
            dgvStatusMsg = new DataGridView
            {
                Name = "dgvStatusMsg", Dock = DockStyle.Bottom, Height = 140, ReadOnly = true, AllowUserToAddRows = false,
                RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            dgvStatusMsg.Columns.Add("colTime", "Time");
            dgvStatusMsg.Columns.Add("colComponent", "Component");
            dgvStatusMsg.Columns.Add("colLevel", "Level");
            dgvStatusMsg.Columns.Add("colDescription", "Description");
            dgvStatusMsg.RowsAdded += OnStatusMsg_RowsAdded;

            // MainForm
            ClientSize = new Size(1024, 720);
            Name = "MainForm";
            Text = "SPRINT";
            Controls.Add(m_MainUINavChartContainer);
            Controls.Add(dgvStatusMsg);
            Controls.Add(m_ledPanel);
            Controls.Add(m_statusStrip);
            Controls.Add(m_menuStrip);
            MainMenuStrip = m_menuStrip;
            FormClosing += Form1_FormClosing;
            Load += (s, e) => m_MainUINavChartContainer.SplitterDistance = m_MainUINavChartContainer.Width - 360;
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// No handler of the program names the dashboard (002 InsAppBar): Tools opens one and shows
        /// it again. Closing it hides it, since it holds the hub configuration's events for life.
        /// </summary>
        private void DashboardToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (m_fmDashboard == null)
            {
                m_fmDashboard = new Ixmebex.InsConsole.InsAppBar();
                m_fmDashboard.FormClosing += (s, a) => { if (a.CloseReason == CloseReason.UserClosing) { a.Cancel = true; m_fmDashboard.Hide(); } };
            }
            m_fmDashboard.Show();
            // Its Load sets ShowInTaskbar, which remakes the window; Mono leaves that to the next use.
            _ = m_fmDashboard.Handle;
            m_fmDashboard.BringToFront();
        }

        private static ToolStripMenuItem Item(string text, System.EventHandler click)
        {
            var item = new ToolStripMenuItem(text);
            item.Click += click;
            return item;
        }

        private static ToolStripMenuItem SubMenu(string text, params ToolStripItem[] items)
        {
            var menu = new ToolStripMenuItem(text);
            menu.DropDownItems.AddRange(items);
            return menu;
        }

        private Led NewLed(string name, string text)
        {
            var led = new Led { Name = name, Size = new Size(20, 20), Location = new Point(22, 18) };
            led.MouseDown += Led_MouseDown;
            var box = new GroupBox { Text = text, Size = new Size(64, 46) };
            box.Controls.Add(led);
            m_ledPanel.Controls.Add(box);
            return led;
        }

        private Button NewButton(string name, string text, System.EventHandler click)
        {
            var button = new Button { Name = name, Text = text, AutoSize = true };
            button.Click += click;
            button.MouseEnter += Button_MouseEnter;
            return button;
        }

        private static TextBoxExtForTimeSeriesPlot Plot(string name, string series)
        {
            return new TextBoxExtForTimeSeriesPlot { Name = name, SeriesName = series, ReadOnly = true };
        }

        private void Section(string title)
        {
            var label = new Label { Text = title, AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            m_textPanel.Controls.Add(label);
            m_textPanel.SetColumnSpan(label, 2);
        }

        private T Row<T>(string caption, T control) where T : Control
        {
            m_textPanel.Controls.Add(new Label { Text = caption, AutoSize = true });
            m_textPanel.Controls.Add(control);
            return control;
        }
    }
}
