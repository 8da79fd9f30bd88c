/*
 * Three tool windows: the unit's comms map, a once-a-second metrology readout with optional CSV
 * logging, and an export of the settings and log files. Each class keeps one shared instance
 * behind a static getter, which builds a new one only when none exists or the last was disposed.
 * Closing by the user only hides a window, so its state survives until the next opening. Other
 * close reasons dispose it, and the getter builds a fresh one next time.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.HubComms;
using Ixmebex.INSUtilityLib;
using Ixmebex.LsCommsPage;
using Ixmebex.PageInterfaces;
using Ixmebex.PcPortHelper;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>
    /// The unit's comms map: for each serial port (CommCfg) and network socket (NetParser) the
    /// input messages routed to it and the lever arm each uses. Refresh asks the unit again.
    /// </summary>
    public class FmViewCommsMap : Form
    {
        private static FmViewCommsMap s_form;
        /// <summary>
        /// Example: after the application disposes the form, the next GetForm call builds a new one
        /// instead of returning the dead instance.
        /// </summary>
        public static FmViewCommsMap GetForm() => s_form == null || s_form.IsDisposed ? (s_form = new FmViewCommsMap()) : s_form;

        private readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, Name = "lvComms" };

        private FmViewCommsMap()
        {
            Text = "Comms Map";
            Size = new System.Drawing.Size(520, 360);
            m_list.Columns.Add("Port", 120);
            m_list.Columns.Add("Settings", 200);
            m_list.Columns.Add("Input Messages", 180);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var btnRefresh = new Button { Text = "Refresh", Name = "btnRefresh" };
            btnRefresh.Click += (s, e) =>
            {
                // Sends the "op" and "in" queries to the unit through the shared page port, if one
                // is set.
                foreach (var q in new[] { "op", "in" })
                    GenericPage.s_Port?.SendCmd(q, false);
                // Runs straight after sending, so it shows whatever CommCfg and NetParser hold at
                // that moment.
                RefreshDisplay();
            };
            buttons.Controls.Add(btnRefresh);
            Controls.Add(m_list);
            Controls.Add(buttons);
            // Rebuilds the list each time the window is shown again after hiding.
            VisibleChanged += (s, e) => { if (Visible) RefreshDisplay(); };
        }

        public void RefreshDisplay()
        {
            // Called before reading m_commList and m_lsPortList so both lists are set up.
            CommCfg.CheckInitialisation();
            m_list.Items.Clear();
            foreach (var c in CommCfg.m_commList)
            {
                // Serial rows take only aiding entries without a network name; socket rows take
                // only those with one, so an entry shows under one kind. A message "DVL" on lever
                // arm 2 shows as "DVL RP2".
                var msgs = PcPortConfig.FindAidingListOnPort(c.m_nId).Where(a => string.IsNullOrEmpty(a.m_sNet));
                m_list.Items.Add(new ListViewItem(new[]
                {
                    c.m_nId + " " + CommCfg.m_lsPortList[c.m_nId],
                    $"{c.m_serialSettings.BaudRate} {c.m_serialSettings.DataBits} {c.m_serialSettings.Parity} {c.m_serialSettings.StopBits} {c.Protocol}".Trim(),
                    string.Join(", ", msgs.Select(a => $"{a.m_sMsg} RP{a.m_nLever}"))
                }));
            }
            foreach (var p in NetParser.GetCfg().m_ports)
            {
                var msgs = PcPortConfig.FindAidingListOnPort(p.m_nSocket).Where(a => !string.IsNullOrEmpty(a.m_sNet));
                m_list.Items.Add(new ListViewItem(new[] { p.m_nSocket.ToString(), p.m_sNet, string.Join(", ", msgs.Select(a => $"{a.m_sMsg} RP{a.m_nLever}")) }));
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Only a close by the user is turned into a hide; a close at application exit goes
            // ahead and disposes the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }

    /// <summary>
    /// Metrology: the INS position, depth and attitude (the statistics store) shown every
    /// second; with Metrology Data Logging ticked each second's values are also written to a
    /// CSV file in the program's data folder. The tick state is passed to the main window.
    /// </summary>
    public class FmMetrology : Form
    {
        private static FmMetrology s_form;
        public static FmMetrology GetMetrologyForm() => s_form == null || s_form.IsDisposed ? (s_form = new FmMetrology()) : s_form;

        /// <summary>
        /// Raised with the new tick state each time logging is switched on or off.
        /// </summary>
        public event EventHandler<bool> OnMetrologyStatechangedEvent;

        private readonly CheckBox m_cbLogging = new CheckBox { Text = "Metrology Data Logging", Dock = DockStyle.Top, Name = "cbLogging" };
        private readonly Label m_values = new Label { Dock = DockStyle.Fill, Name = "lblValues" };
        private readonly Timer m_timer = new Timer { Interval = 1000 };
        private StreamWriter m_log;

        private FmMetrology()
        {
            Text = "Metrology";
            Size = new System.Drawing.Size(420, 240);
            Controls.Add(m_values);
            Controls.Add(m_cbLogging);
            m_cbLogging.CheckedChanged += (s, e) => SetLogging(m_cbLogging.Checked);
            m_timer.Tick += (s, e) => Sample();
            // The timer keeps running while the window is hidden if a log file is open, so logging
            // does not stop when the window is hidden.
            VisibleChanged += (s, e) => m_timer.Enabled = Visible || m_log != null;
        }

        /// <summary>
        /// Invariant culture keeps decimal points as dots, so commas only separate the eight CSV
        /// fields. Latitude and longitude get 8 decimals, the rest 3.
        /// </summary>
        public string Line => string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff},{1:F8},{2:F8},{3:F3},{4:F3},{5:F3},{6:F3},{7:F3}",
            INSStatisticsData.m_insNavUTCTOV, INSStatisticsData.m_insLat, INSStatisticsData.m_insLong, INSStatisticsData.m_insDepth,
            INSStatisticsData.m_insHeading, INSStatisticsData.m_insPitch, INSStatisticsData.m_insRoll, INSStatisticsData.m_1Drms);

        private void SetLogging(bool on)
        {
            // Any open file is closed first, so each time logging is switched on a new file
            // starts, named by the UTC time to the second.
            m_log?.Dispose();
            m_log = null;
            if (on)
            {
                string file = Path.Combine(FileWriter.GetDataDirectory(false, false, "SPRINT"), $"Metrology_{DateTime.UtcNow:yyyyMMdd_HHmmss}.csv");
                // AutoFlush writes each line to disk at once, so a file cut off by a crash still
                // holds every sample taken.
                m_log = new StreamWriter(file) { AutoFlush = true };
                m_log.WriteLine("Time (UTC),Latitude,Longitude,Depth,Heading,Pitch,Roll,1DRMS");
            }
            // Clearing the tick while hidden stops sampling; clearing it while visible keeps the
            // display updating.
            m_timer.Enabled = Visible || on;
            OnMetrologyStatechangedEvent?.Invoke(this, on);
        }

        private void Sample()
        {
            string line = Line;
            // The same values as the CSV line, with a space after each comma for reading.
            m_values.Text = "Time, Latitude, Longitude, Depth, Heading, Pitch, Roll, 1DRMS" + Environment.NewLine + line.Replace(",", ", ");
            m_log?.WriteLine(line);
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

    /// <summary>
    /// Export: writes the current configuration (the settings file) and copies the program's
    /// log files into a folder the user picks, for sending to support.
    /// </summary>
    public class FmExport_Sprint_Cfg : Form
    {
        private static FmExport_Sprint_Cfg s_form;
        /// <summary>
        /// Same shared-instance pattern as the other windows here.
        /// </summary>
        public static FmExport_Sprint_Cfg GetExportSprintCfg() => s_form == null || s_form.IsDisposed ? (s_form = new FmExport_Sprint_Cfg()) : s_form;

        private readonly TextBox m_tbFolder = new TextBox { Dock = DockStyle.Top, Name = "tbFolder" };
        private readonly Label m_lblResult = new Label { Dock = DockStyle.Fill, Name = "lblResult" };

        private FmExport_Sprint_Cfg()
        {
            Text = "Export Configuration and Log Files";
            Size = new System.Drawing.Size(480, 200);
            m_tbFolder.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var btnExport = new Button { Text = "Export", Name = "btnExport" };
            btnExport.Click += (s, e) => Export(m_tbFolder.Text);
            var btnBrowse = new Button { Text = "Browse..." };
            btnBrowse.Click += (s, e) =>
            {
                // The dialog opens at the folder currently typed in the box and only replaces it
                // on OK.
                using (var dlg = new FolderBrowserDialog { SelectedPath = m_tbFolder.Text })
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        m_tbFolder.Text = dlg.SelectedPath;
            };
            buttons.Controls.AddRange(new Control[] { btnExport, btnBrowse });
            Controls.Add(m_lblResult);
            Controls.Add(m_tbFolder);
            Controls.Add(buttons);
        }

        /// <summary>Writes SPRINT_Export_&lt;time&gt;.xml and copies the *.log and *.txt files of the data folders to folder.</summary>
        private void Export(string folder)
        {
            try
            {
                // Creates the target folder and any missing parents; an existing folder is left as
                // it is.
                Directory.CreateDirectory(folder);
                string file = Path.Combine(folder, $"SPRINT_Export_{DateTime.UtcNow:yyyyMMdd_HHmmss}.xml");
                UISubseaINS.Settings.GetSettings().ExportToFile(file);
                int copied = 0;
                // Files from both data folders go to one target, so each copy is prefixed with its
                // folder's name, for example "Hub_" plus the file name, to keep same-named files
                // apart.
                foreach (var app in new[] { "SPRINT", "Hub" })
                {
                    string dir = FileWriter.GetDataDirectory(false, false, app);
                    // A folder that does not exist on this PC is skipped rather than treated as a
                    // failure.
                    if (!Directory.Exists(dir))
                        continue;
                    // Subfolders are searched too, but copies land flat in one folder. Two
                    // same-named files under one data folder end as one copy, the later one
                    // overwriting the earlier, though both are counted.
                    foreach (var log in Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories)
                                 .Where(f => f.EndsWith(".log", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".txt", StringComparison.OrdinalIgnoreCase)))
                    {
                        // Overwrite is allowed, so exporting twice to the same folder replaces the
                        // earlier log copies.
                        File.Copy(log, Path.Combine(folder, app + "_" + Path.GetFileName(log)), true);
                        copied++;
                    }
                }
                m_lblResult.Text = $"Exported {Path.GetFileName(file)} and {copied} log files to {folder}";
            }
            catch (Exception ex)
            {
                // Any failure, such as an unwritable folder, ends the export here. Files already
                // written stay, and the message replaces the result text.
                m_lblResult.Text = "Export failed: " + ex.Message;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Same hide-on-close rule as the other windows in this file.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
