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
using Ixmebex.UIChart;
using Ixmebex.UIControls;
using Ixmebex.UISprintConfiguration;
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
            Assert.Contains("SPRINT", m_ui.Ui(() => m_ui.Field<DataGridView>("dgvStatusMsg").Rows.Cast<DataGridViewRow>()
                .Select(r => (string)r.Cells[1].Value).ToArray()));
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
        public void T4_NavChart_DrawsInsPositionAndClearsHistory()
        {
            // What the NAV telegram handler stores, then the clock's chart update.
            INSStatisticsData.m_insEast = 500123.5;
            INSStatisticsData.m_insNorth = 6100456.25;
            INSStatisticsData.m_insHeading = 45.0;
            INSStatisticsData.m_insDepth = 12.5;
            INSStatisticsData.m_bNavValid = true;
            m_ui.Call("UpdateChart");
            INSStatisticsData.m_insEast += 10.0;
            m_ui.Call("UpdateChart");

            object ins = ChartObject(1);
            Assert.NotNull(ins);
            Assert.Equal(500133.5, (double)ins.GetType().GetField("X").GetValue(ins), 3);
            Assert.Equal(6100456.25, (double)ins.GetType().GetField("Y").GetValue(ins), 3);
            Assert.Equal("12.50", m_ui.Ui(() => m_ui.Field<TextBox>("tbINSDepth").Text));

            m_ui.Ui(() => { m_ui.Field<Button>("btnClearHistory").PerformClick(); return 0; });
            ins = ChartObject(1);
            Assert.Empty((IList)ins.GetType().GetField("History").GetValue(ins));

            // The projection the chart positions use: the equator at 0 deg E in zone 31.
            string zone = GeodesyLib.GetUTMZone(0.0001, 0.0);
            Assert.Equal("31N", zone);
            GeodesyLib.ConvertLLtoUTM(Ellipsoids.WGS84, 0.0, 0.0, out double north, out double east, zone);
            Assert.Equal(166021.44, east, 1);
            Assert.Equal(0.0, north, 1);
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

            // The clock also keeps the unit time on the status bar.
            Assert.NotEqual("", m_ui.Ui(() => m_ui.Field<ToolStripStatusLabel>("stsTimeValue").Text));
        }

        [Fact]
        public void T9_Close_ConfirmsThenShutsDownTheHub()
        {
            // Answer the shutdown confirmation with Yes as soon as it is up.
            var timer = m_ui.Ui(() =>
            {
                var t = new Timer { Interval = 200 };
                t.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                        if (f.Modal)
                            f.DialogResult = DialogResult.Yes;
                };
                t.Start();
                return t;
            });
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
