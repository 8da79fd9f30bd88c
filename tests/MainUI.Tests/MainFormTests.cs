using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixmebex.FeedPages;
using Ixmebex.GeodesyLib;
using Ixmebex.HubHelper;
using Ixmebex.INSUtilityLib;
using Ixmebex.SystemPage;
using Ixmebex.TextBoxForTimeSeriesPlot;
using Ixmebex.UIChart;
using Ixmebex.UIControls;
using Ixmebex.UISprintConfiguration;
using Ixmebex.UISubseaINS;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MainUI.Tests
{
    /// <summary>
    /// The main UI's jobs, each through the program's own classes, against the hub and the INS
    /// unit stand-in. The close test runs last (it shuts the hub down).
    /// </summary>
    [TestCaseOrderer("MainUI.Tests.ByNameOrderer", "MainUI.Tests")]
    public class MainFormTests : IClassFixture<MainUiFixture>
    {
        private readonly MainUiFixture m_ui;

        public MainFormTests(MainUiFixture ui)
        {
            m_ui = ui;
        }

        [Fact]
        public void T1_Start_OpensMainWindowConnectedToHubAndUnit()
        {
            Assert.True(m_ui.Ui(() => m_ui.Form.Visible));
            Assert.Equal(new[] { "&File", "&SPRINT", "&INS", "&View", "&Tools", "&Help" },
                m_ui.Ui(() => m_ui.Form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray()));
            Assert.Equal(14, m_ui.Ui(() => AllControls(m_ui.Form).OfType<Led>().Count()));
            Assert.NotNull(m_ui.Field<UcNavChartAx>("m_navChart"));

            Assert.True(MainUiFixture.Wait(() => m_ui.Field<ManagementPort>("m_manager").GetStatus() == ConnectionStatus.Connected, 10000), "management port");
            Assert.True(MainUiFixture.Wait(() => LodestarPort.GetPort().GetStatus() == ConnectionStatus.Connected, 10000), "command port");
            Assert.True(MainUiFixture.Wait(() => AlarmPort.GetPort().GetStatus() == ConnectionStatus.Connected, 10000), "alarm port");
            Assert.True(MainUiFixture.Wait(() => MonitorPort.GetPort().GetStatus() == ConnectionStatus.Connected, 20000), "monitor port");

            // The unit answers "port" through the hub, so the program learns its configuration.
            Assert.True(MainUiFixture.Wait(() => SystemCfg.GetCfg().Initialised, 60000), "unit configuration not received");
            Assert.Contains("cmd: port", m_ui.UnitLines);
            // Once configured, the program listens: the configuration queries go out once.
            Assert.True(MainUiFixture.Wait(() => m_ui.Field<object>("m_state").ToString() == "Listening", 30000), "still " + m_ui.Field<object>("m_state"));
        }

        [Fact]
        public void T1b_NavChart_FollowsTheOperatingSystemName()
        {
            // Under Mono the name is empty: the window was built with the NavChartAX chart alone.
            Assert.Equal("", ProductSettings.OperatingSystem);
            object chart = m_ui.Field<object>("m_chart");
            Assert.Same(m_ui.Field<UcNavChartAx>("m_navChart"), Handled(chart, "m_xpChart"));
            Assert.Null(Handled(chart, "m_w7Chart"));

            // On Windows 7 the chart pane gets the Direct2D chart, handled alone; the window's
            // chart is put back at once, before its clock draws on it.
            FieldInfo os = typeof(ProductSettings).GetField("s_os", BindingFlags.Static | BindingFlags.NonPublic);
            var (added, xp, w7) = m_ui.Ui(() =>
            {
                Control pane = m_ui.Field<SplitContainer>("m_MainUINavChartContainer").Panel1;
                os.SetValue(null, "Windows7");
                try
                {
                    m_ui.Call("Chart_Create");
                    object w7Chart = m_ui.Field<object>("m_chart");
                    var d2d = pane.Controls.OfType<Ixmebex.UI.D2DChartCore>().ToArray();
                    foreach (Control c in d2d)
                    {
                        pane.Controls.Remove(c);
                        c.Dispose();
                    }
                    return (d2d, Handled(w7Chart, "m_xpChart"), Handled(w7Chart, "m_w7Chart"));
                }
                finally
                {
                    os.SetValue(null, "");
                    m_ui.SetField("m_chart", chart);
                }
            });
            Assert.Same(Assert.Single(added), w7);
            Assert.Null(xp);
        }

        private static object Handled(object chartHandling, string field)
        {
            return chartHandling.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chartHandling);
        }

        [Fact]
        public void T2_Status_SettingsLoadedAndLedsFollowTheUnit()
        {
            // UISPRINTSettings.xml (embedded) gave the status details and constants.
            Assert.NotNull(StatusManager.GetComponentStatusSingleton().GetStatusDetails("SPRINT"));
            Assert.Equal("5", StatusManager.GetComponentStatusSingleton().GetStatusDetails("INS").GetDetail("TimeLimit"));
            Assert.True(File.Exists(Path.Combine(MainUiFixture.DataFolder, "Resources", "UISPRINTSettings.xml")));

            // The SPRINT port reaches the unit: the hub's report says it is connected, and the
            // SPRINT light leaves red (communication failure at start).
            ushort uid = HubConfigMain.GetConfig().FindPortFromName("SPRINT").Uid;
            Assert.True(MainUiFixture.Wait(() => HubConfigMain.GetConfig().m_report.FindPort(uid)?.GetConnection() == ConnectionStatus.Connected, 30000),
                "no hub report of the SPRINT port");
            Led led = m_ui.Field<Led>("ledLodestar");
            Assert.True(MainUiFixture.Wait(() => m_ui.Ui(() => led.ActiveColour) != Color.Red, 30000), "SPRINT light still red");
            var grid = m_ui.Field<DataGridView>("dgvStatusMsg");
            Assert.Contains("SPRINT", m_ui.Ui(() => grid.Rows.Cast<DataGridViewRow>()
                .Select(r => (string)r.Cells[1].Value).ToArray()));
            // With more rows than the grid shows, it is scrolled to the newest.
            Assert.True(MainUiFixture.Wait(() => m_ui.Ui(() => grid.RowCount) > 8, 30000), "too few status rows");
            Rectangle newest = m_ui.Ui(() => grid.GetRowDisplayRectangle(grid.RowCount - 1, false));
            Assert.True(newest.Height > 0 && m_ui.Ui(() => grid.ClientRectangle).Contains(newest), "newest status row not in view: " + newest);
        }

        [Fact]
        public void T3_Licence_NoKeyKeepsInsAndAidingMenusDisabled()
        {
            // GTDD goes to the hub at start; the key stand-in reports no key.
            var spacer = m_ui.Field<ToolStripStatusLabel>("stsSpacer");
            Assert.True(MainUiFixture.Wait(() => m_ui.Ui(() => spacer.Text).StartsWith("Dongle: Invalid"), 30000), "licence state not shown");
            Assert.True(MainUiFixture.Wait(() => SystemCfg.GetCfg().Initialised, 60000));
            m_ui.Call("SetMenuStripVisibility");
            Assert.False(m_ui.Ui(() => m_ui.Field<ToolStripMenuItem>("INSSettingsToolStripMenuItem").Enabled));
            Assert.False(m_ui.Ui(() => m_ui.Field<ToolStripMenuItem>("USBLAidingToolStripMenuItem").Enabled));
            Assert.False(m_ui.Ui(() => m_ui.Field<ToolStripMenuItem>("lBLToolStripMenuItem").Enabled));
        }

        [Fact]
        public void T4_NavChart_DrawsTheUnitsNavTelegramAndClearsHistory()
        {
            // The unit stand-in sends a NAV telegram (10.25 deg N, 3 deg E, depth 12.345 m); the hub
            // passes it to the telegram port, the decoder to the NAV handler, and the clock's
            // chart update draws the INS there.
            string zone = GeodesyLib.GetUTMZone(10.25, 3.0);
            GeodesyLib.ConvertLLtoUTM(Ellipsoids.WGS84, 10.25, 3.0, out double north, out double east, zone);
            Assert.True(MainUiFixture.Wait(() => ChartObject(1) != null, 60000), "no INS position drawn");
            object ins = ChartObject(1);
            Assert.Equal(east, (double)ins.GetType().GetField("X").GetValue(ins), 1);
            Assert.Equal(north, (double)ins.GetType().GetField("Y").GetValue(ins), 1);
            Assert.True(MainUiFixture.Wait(() => m_ui.Ui(() => m_ui.Field<TextBox>("tbINSDepth").Text) == "12.35", 10000));
            // Both a hair under: minutes that round up carry into the minutes and the degrees.
            Assert.Equal("10° 15.0000' N", m_ui.Ui(() => m_ui.Field<TextBox>("tbINSLat_East").Text));
            Assert.Equal("003° 00.0000' E", m_ui.Ui(() => m_ui.Field<TextBox>("tbINSLong_North").Text));

            m_ui.Ui(() => { m_ui.Field<Button>("btnClearHistory").PerformClick(); return 0; });
            ins = ChartObject(1);
            Assert.Empty((IList)ins.GetType().GetField("History").GetValue(ins));
        }

        [Fact]
        public void T4b_TextBox_PlotsItsValueHistory()
        {
            // Right-click (button down and up) on the depth box shows the box's chart menu; "Show
            // on New Chart Area": the value history window opens and the depths from the NAV
            // telegrams are plotted.
            var box = m_ui.Field<TextBoxExtForTimeSeriesPlot>("tbINSDepth");
            m_ui.Form.BeginInvoke(new Action(() =>
            {
                var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (int msg in new[] { 0x204, 0x205 }) // WM_RBUTTONDOWN, WM_RBUTTONUP at (2, 2)
                    wndProc.Invoke(box, new object[] { Message.Create(box.Handle, msg, (IntPtr)(msg == 0x204 ? 2 : 0), (IntPtr)0x20002) });
            }));
            Assert.True(MainUiFixture.Wait(() => m_ui.Ui(() => box.ContextMenuStrip?.Visible == true), 10000), "chart menu not shown");
            m_ui.Ui(() =>
            {
                box.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Show on New Chart Area").PerformClick();
                box.ContextMenuStrip.Close();
                return 0;
            });
            var fm = FmTextBoxTimeSeriesChart.GetTextBoxTimeSeriesForm();
            Assert.True(m_ui.Ui(() => fm.Visible));
            Assert.Equal(new[] { "Chart Area" }, fm.m_chartAreaList);
            Assert.True(MainUiFixture.Wait(() => m_ui.Ui(() => fm.m_MainChart.FindAllSeriesByChartArea("Chart Area").Single().Points
                .Any(p => Math.Abs(p.YValues[0] - 12.345) < 1e-6)), 15000), "depth not plotted");
            m_ui.Ui(() => { fm.Close(); return 0; });
        }

        [Fact]
        public void T5_Clock_StartsTheConfigurationBackup()
        {
            // When the backup is due, the clock has the unit's configuration collected (the
            // serial port, input and trigger queries go to the unit) for the backup file.
            int seen = m_ui.UnitLines.Length;
            m_ui.SetField("m_backupSettingsTime", DateTime.UtcNow.AddSeconds(-1));
            Assert.True(MainUiFixture.Wait(() => m_ui.UnitLines.Skip(seen).Contains("cmd: trig"), 60000), "configuration not collected");
            Assert.True(m_ui.Field<DateTime>("m_backupSettingsTime") > DateTime.UtcNow.AddMinutes(30), "next backup not scheduled");
            // Once collected, it is written to a backup file among the custom configurations.
            var configs = m_ui.Field<ICustomConfigurations>("m_customConfigurations");
            Assert.True(MainUiFixture.Wait(() => Directory.GetFiles(configs.CustomPath, configs.GetBackupPrefix() + "*SPRINT.xml").Length > 0, 60000), "no backup file");

            // The clock also keeps the unit time on the status bar.
            Assert.NotEqual("", m_ui.Ui(() => m_ui.Field<ToolStripStatusLabel>("stsTimeValue").Text));
        }

        [Fact]
        public void T6_ChartButtonsAndSettingsWindow()
        {
            // Zoom in halves the chart's range, zoom out doubles it.
            var nav = m_ui.Field<UcNavChartAx>("m_navChart");
            double range = m_ui.Ui(() => nav.RadarRange);
            m_ui.Ui(() => { m_ui.Field<Button>("btnZoomIn").PerformClick(); return 0; });
            Assert.Equal(range / 2, m_ui.Ui(() => nav.RadarRange), 6);
            m_ui.Ui(() => { m_ui.Field<Button>("btnZoomOut").PerformClick(); return 0; });
            Assert.Equal(range, m_ui.Ui(() => nav.RadarRange), 6);

            // INS reset asks first; on Yes the reset command goes to the unit.
            var reset = m_ui.Field<Button>("m_btnINSReset");
            Assert.True(MainUiFixture.Wait(() => m_ui.Ui(() => reset.Enabled), 20000), "INS reset stays disabled");
            int seen = m_ui.UnitLines.Length;
            Timer yes = AnswerModal(DialogResult.Yes);
            m_ui.Form.BeginInvoke(new Action(reset.PerformClick));
            // It is queued behind the configuration queries sent once the unit is connected.
            Assert.True(MainUiFixture.Wait(() => m_ui.UnitLines.Skip(seen).Contains("cmd: ins rst"), 60000), "no INS reset sent");

            // The chart settings window: Apply stores the values and the main window takes them,
            // here the value-history length (minutes) of the time-series chart.
            m_ui.Call("OptionsToolStripMenuItem_Click", null, EventArgs.Empty);
            m_ui.Ui(() =>
            {
                var settings = Application.OpenForms.OfType<NavChartSettings>().Single();
                var box = (TextBox)typeof(NavChartSettings).GetField("tbTimeSeriesHistLength", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(settings);
                box.Text = "2.5";
                typeof(NavChartSettings).GetMethod("btnApply_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(settings, new object[] { null, null });
                settings.Close();
                return 0;
            });
            Assert.True(MainUiFixture.Wait(() => FmTextBoxTimeSeriesChart.HistoryLengthInSecs == 150, 10000), "history length not taken");
            m_ui.Ui(() => { yes.Dispose(); return 0; });
        }

        [Fact]
        public void T6b_ChartSettings_ShowsTheSavedAutoStart()
        {
            // Ticking auto start and applying writes the user's Run value; the window opened
            // again shows the box ticked, and unticking removes the value again. The window
            // needs the chart settings, read once the unit's configuration is in.
            Assert.True(MainUiFixture.Wait(() => m_ui.Field<object>("m_state").ToString() == "Listening", 60000), "unit configuration not received");
            Func<bool, bool> applyAutoStart = on => m_ui.Ui(() =>
            {
                m_ui.Call("OptionsToolStripMenuItem_Click", null, EventArgs.Empty);
                var settings = Application.OpenForms.OfType<NavChartSettings>().Single();
                var box = (CheckBox)typeof(NavChartSettings).GetField("cbAutoStart", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(settings);
                bool shown = box.Checked;
                box.Checked = on;
                typeof(NavChartSettings).GetMethod("btnApply_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(settings, new object[] { null, null });
                settings.Close();
                return shown;
            });
            applyAutoStart(true);
            Assert.True(applyAutoStart(false), "saved auto start shown unticked");
            Assert.False(applyAutoStart(false));
        }

        /// <summary>Answers every modal box with the given result while it is in use.</summary>
        private Timer AnswerModal(DialogResult result)
        {
            return m_ui.Ui(() =>
            {
                var t = new Timer { Interval = 200 };
                t.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                        if (f.Modal)
                            f.DialogResult = result;
                };
                t.Start();
                return t;
            });
        }

        [Fact]
        public void T8_Status_SettingsFileOfANewerVersionIsKept()
        {
            // Reloading the settings empties the chart settings window's shape lists here, so this
            // runs after that window's test (T6).
            string file = Path.Combine(MainUiFixture.DataFolder, "Resources", "UISPRINTSettings.xml");
            string saved = File.ReadAllText(file);
            try
            {
                var doc = new System.Xml.XmlDocument();
                doc.Load(file);
                doc.DocumentElement.SetAttribute("Version", "1.6.0");
                ((System.Xml.XmlElement)doc.SelectSingleNode("//Bundle[@Component='INS']/Detail[@Name='TimeLimit']")).SetAttribute("Detail", "7");
                doc.Save(file);
                Assert.Equal("7", m_ui.Ui(() =>
                {
                    StatusLoader.GetStatusDetails().Load();
                    return StatusManager.GetComponentStatusSingleton().GetStatusDetails("INS").GetDetail("TimeLimit");
                }));
                Assert.Contains("1.6.0", File.ReadAllText(file));
            }
            finally
            {
                File.WriteAllText(file, saved);
                m_ui.Ui(() => { StatusLoader.GetStatusDetails().Load(); return 0; });
            }
        }

        [Fact]
        public void T9_Close_ConfirmsThenShutsDownTheHub()
        {
            // Answer the shutdown confirmation with Yes as soon as it is up.
            AnswerModal(DialogResult.Yes);
            m_ui.Form.BeginInvoke(new Action(m_ui.Form.Close));
            Assert.True(MainUiFixture.Wait(() => m_ui.Form.IsDisposed, 30000), "main window did not close");
            Assert.True(m_ui.Hub.WaitForExit(20000), "hub still running");
        }

        private object ChartObject(int uid)
        {
            return m_ui.Ui(() =>
            {
                var chart = m_ui.Field<UcNavChartAx>("m_navChart");
                object ax = typeof(UcNavChartAx).GetField("m_XPChart", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chart);
                var objects = (IDictionary)ax.GetType().GetField("m_objects", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ax);
                return objects.Contains(uid) ? objects[uid] : null;
            });
        }

        private static IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }
    }

    /// <summary>Runs the tests of a class in the order of their names.</summary>
    public class ByNameOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }
}
